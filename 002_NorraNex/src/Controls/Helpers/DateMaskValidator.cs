/*
 * Validates a date typed as MM/DD/YYYY while it is still being entered, so every prefix of a valid
 * date passes and an impossible digit is refused as soon as it appears. When this is called from
 * ValidateAndAdjustStringAgainstMask, the base class has already matched the text against
 * "99/99/9999", with digits everywhere and '/' at positions 2 and 5. The substrings parsed here
 * therefore contain only digits.
 */
using System;

namespace NorraNex.Controls.Helpers
{
    public class DateMaskValidator : MaskValidationBase
    {
        public DateMaskValidator() : base("99/99/9999")
        {

        }
        protected override bool ValidateValue(string validateMe)
        {
            int length = validateMe.Length;

            if (length >= 1)
            {
                if (validateMe[0] != '0' && validateMe[0] != '1')
                {
                    return false;
                }
            }

            if (length >= 2)
            {
                if (validateMe[1] < '0' || validateMe[1] > '9')
                {
                    return false;
                }
            }

            int month = -1;
            if (length >= 2)
            {
                month = Convert.ToInt32(validateMe.Substring(0, 2));

                if (month < 1 || month > 12)
                {
                    return false;
                }
            }
            else
            {
                // One character is as far as checking can go; e.g. "1" passes and waits for the
                // second month digit.
                return true;
            }

            if (length >= 4)
            {
                // The day's tens digit is limited to 0-3, or 0-2 in February, so "02/3" is refused
                // before the second day digit.
                if ((month != 2 && (validateMe[3] < '0' || validateMe[3] > '3')) ||
                   (month == 2 && (validateMe[3] < '0' || validateMe[3] > '2')))
                {
                    return false;
                }
            }

            if (length >= 5)
            {
                if (validateMe[4] < '0' || validateMe[4] > '9')
                {
                    return false;
                }
            }

            int day = -1;
            if (length >= 5)
            {
                day = Convert.ToInt32(validateMe.Substring(3, 2));

                DateTime dt;

                // 2000 is a leap year, so while the year is unknown 02/29 passes, and only days
                // that exist in no year, like 04/31, fail.
                if (!DateTime.TryParse(String.Format("{0}-{1}-{2}",
                                                    2000, month, day), out dt))
                {
                    return false;
                }
            }
            else
            {
                return true;
            }

            if (length >= 7)
            {
                if (validateMe[6] < '1' || validateMe[6] > '2')
                {
                    return false;
                }
            }

            if (length >= 8)
            {
                if (validateMe[7] < '0' || validateMe[7] > '9' ||
                    (validateMe[6] == '1' && validateMe[7] != '9'))
                {
                    return false;
                }
            }

            if (length >= 9)
            {
                if (validateMe[8] < '0' || validateMe[8] > '9')
                {
                    return false;
                }
            }

            if (length >= 10)
            {
                if (validateMe[9] < '0' || validateMe[9] > '9')
                {
                    return false;
                }
            }

            int year = -1;
            if (length >= 10)
            {
                year = Convert.ToInt32(validateMe.Substring(6, 4));

                if (year < 1900)
                {
                    return false;
                }

                DateTime dt;
                // Rechecks the day against the real year, so 02/29/2001 is refused once the year
                // is complete.
                if (!DateTime.TryParse(String.Format("{0}-{1}-{2}",
                                                    year, month, day), out dt))
                {
                    return false;
                }
            }

            return true;
        }
    }
}
