/*
 * Decimal-number validator for the fixed mask "9999999999.99": up to ten integer digits, an
 * optional '.', and up to two decimals. Positional mask matching is replaced by a scan that lets
 * the decimal point appear early. Validation forbids a leading zero before another digit and
 * writes "0" before a leading '.'. The text counts as already unmasked, so masking and unmasking
 * return it unchanged apart from validation.
 */
using System;
using System.Text;

namespace NorraNex.Controls.Helpers
{
    public class NumericMaskValidator : MaskValidationBase
    {
        protected const char DecimalChar = '.';

        public NumericMaskValidator() : base("9999999999.99")
        {

        }

        protected override bool ValidateStringAgainstMask(string validateMe)
        {
            if (validateMe.Length > m_Masks.Length)
            {
                return false;
            }

            int numNumericBeforeDecimal = 0;
            int numNumericAfterDecimal = 0;

            bool decimalPlaceholder = false;
            // The mask may hold only placeholders and one '.'; any other literal makes every input
            // fail. The default mask gives 10 placeholders before the point and 2 after it.
            for (int i = 0; i < m_Masks.Length; ++i)
            {
                if (!IsMaskCharacterLiteral(m_Masks[i]))
                {
                    if (!decimalPlaceholder)
                        ++numNumericBeforeDecimal;
                    else
                        ++numNumericAfterDecimal;
                }
                else
                {
                    if (m_Masks[i] == DecimalChar)
                    {
                        if (!decimalPlaceholder)
                        {
                            decimalPlaceholder = true;
                        }
                        else
                        {
                            return false;
                        }
                    }
                    else
                    {
                        return false;
                    }
                }
            }

            int index = 0;
            // For the integer part, up to numNumericBeforeDecimal + 1 characters are matched at
            // their own mask positions, so index 10 can only be the mask's '.'. An earlier '.'
            // ends this part and is skipped, e.g. "12.5" breaks with index 3.
            for (; index < validateMe.Length && index < numNumericBeforeDecimal + 1; ++index)
            {
                if (!ValidateMaskChar(m_Masks[index], validateMe[index]))
                {
                    if (validateMe[index] != DecimalChar)
                    {
                        return false;
                    }
                    ++index;
                    break;
                }
            }

            // The fraction is matched against the mask's last placeholders; extra characters, as
            // in "12.345" or "1.2.3", make the check fail.
            for (int i = m_Masks.Length - numNumericAfterDecimal; index < validateMe.Length && i < m_Masks.Length; ++i, ++index)
            {
                if (!ValidateMaskChar(m_Masks[i], validateMe[index]))
                {
                    return false;
                }
            }

            if (index < validateMe.Length)
            {
                return false;
            }

            return true;
        }

        protected override bool ValidateValue(string validateMe)
        {
            // Refuses "05" and similar, but allows "0" and "0.5".
            if(validateMe.Length >= 2 && validateMe[0] == '0' && validateMe[1] >= '0' && validateMe[1] <= '9')
            {
                return false;
            }

            return true;
        }

        protected override bool AppendLiteralsToValidMaskedString(string validString, out string adjusted)
        {
            // A lone "." passes validation and becomes "0.".
            if(validString.Length > 0 && validString[0] == '.')
            {
                validString = "0" + validString;
            }
            var sb = new System.Text.StringBuilder(validString);

            int firstDecimalIndex = validString.IndexOf('.');
            // Once a decimal point is present nothing is appended; otherwise ten digits get the
            // mask's '.' added, so "1234567890" becomes "1234567890.".
            if (firstDecimalIndex >= 0)
            {
                adjusted = sb.ToString();
                return true;
            }

            for (int i = validString.Length; i < m_Masks.Length; ++i)
            {
                if (!IsMaskCharacterLiteral(m_Masks[i]))
                {
                    break;
                }
                sb.Append(m_Masks[i]);
            }

            adjusted = sb.ToString();
            return true;
        }

        protected override bool RemoveCharactersPriorToLiteralFromValidMaskedString(string validString, string origValue, out string adjustedString)
        {
            // Base trimming means that backspacing an auto-added '.' from "1234567890." leaves
            // "123456789".
            return base.RemoveCharactersPriorToLiteralFromValidMaskedString(validString, origValue, out adjustedString);
        }

        public override bool GenerateMaskedString(string orig, out string masked)
        {
            masked = orig;
            return true;
        }

        public override bool UnmaskString(string origValue, out string unmasked)
        {
            unmasked = "";
            if (!ValidateStringAgainstMask(origValue))
            {
                return false;
            }

            unmasked = origValue;
            return true;
        }
    }



}
