/*
 * Converts an inventory's type between file and reader forms and expands one-letter short names.
 * The file and reader spellings are both Baseline and Dynamic, so the converters mainly validate
 * input and normalise its case: "baseline" comes back as "Baseline". Only
 * TranslateShortNameToFullName accepts the short names. Both converters throw
 * ArgumentOutOfRangeException on "B", "D" or any other unmatched value.
 */
using System;

namespace NorraNex.Models.Conversion
{
    /// <summary>
    /// Contains designated values and functions for the InventoryType field of Inventory Header.
    /// <para>Used to translate values b/t the Inventory csv file and the screen values.</para>
    /// </summary>
    public class InventoryType
    {
        public const string IFILE_BASELINE_SHORTNAME = "B";
        public const string IFILE_DYNAMIC_SHORTNAME = "D";
        public const string IFILE_BASELINE = "Baseline";
        public const string IFILE_DYNAMIC = "Dynamic";

        public const string IREADER_BASELINE = "Baseline";
        public const string IREADER_DYNAMIC = "Dynamic";

        public static string ConvertFileValueToReaderValue(string fileVal)
        {
            string readerVal;   // value to return

            if (string.Compare(fileVal, IFILE_BASELINE, StringComparison.OrdinalIgnoreCase) == 0)
            {
                readerVal = IREADER_BASELINE;
            }
            else if (string.Compare(fileVal, IFILE_DYNAMIC, StringComparison.OrdinalIgnoreCase) == 0)
            {
                readerVal = IREADER_DYNAMIC;
            }
            else
            {
                throw new ArgumentOutOfRangeException(fileVal);
            }

            return readerVal;
        }

        /// <summary>
        /// Takes a reader value in fileVal and returns its file spelling: "DYNAMIC" gives
        /// "Dynamic".
        /// </summary>
        public static string ConvertReaderValueToFileValue(string fileVal)
        {
            string readerVal;   // value to return

            if (string.Compare(fileVal, IREADER_BASELINE, StringComparison.OrdinalIgnoreCase) == 0)
            {
                readerVal = IFILE_BASELINE;
            }
            else if (string.Compare(fileVal, IREADER_DYNAMIC, StringComparison.OrdinalIgnoreCase) == 0)
            {
                readerVal = IFILE_DYNAMIC;
            }
            else
            {
                throw new ArgumentOutOfRangeException(fileVal);
            }

            return readerVal;
        }

        /// <summary>
        /// Exact, case-sensitive switch: "B" gives "Baseline" and "D" gives "Dynamic". "b", a full
        /// name or null gives string.Empty rather than throwing.
        /// </summary>
        public static string TranslateShortNameToFullName(string shortName)
        {
            string name;

            switch(shortName)
            {
                case IFILE_BASELINE_SHORTNAME:
                    {
                        name = IFILE_BASELINE;
                        break;
                    }

                case IFILE_DYNAMIC_SHORTNAME:
                    {
                        name = IFILE_DYNAMIC;
                        break;
                    }
                default:
                    {
                        name = string.Empty;
                        break;
                    }
            }

            return name;
        }
    }
}
