/*
 * Character-mask engine for text entry. In the mask, '9' accepts a digit, 'N' a letter or digit,
 * 'X' any character below code 128, and every other mask character is a literal that must appear
 * as is. ValidateAndAdjustStringAgainstMask checks a typed prefix, applies subclass rules through
 * ValidateValue, then inserts literals after growth or trims a placeholder before a literal after
 * deletion. GenerateMaskedString builds a display string from raw characters, and UnmaskString
 * strips the literals back out. Subclasses override these virtual steps.
 */
using System;
using System.Text;

namespace NorraNex.Controls.Helpers
{
    public class MaskValidationBase
    {

        protected char[] m_Masks;

        protected const char NumericChar = '9';
        protected const char AlphaNumericChar = 'N';
        protected const char AllChar = 'X';

        public MaskValidationBase(string mask)
        {
            Initialize(mask);
        }

        protected void Initialize(string mask)
        {
            m_Masks = new char[mask.Length];
            Array.Copy(mask.ToCharArray(), m_Masks, m_Masks.Length);
        }

        public string Mask
        {
            get { return new string(m_Masks); }
            set { Initialize(value); }
        }

        protected bool ValidateMaskChar(char maskChr, char chr)
        {
            if (IsMaskCharacterLiteral(maskChr))
            {
                return maskChr == chr;
            }
            switch (maskChr)
            {
                case NumericChar:
                    if (Char.IsDigit(chr))
                        return true;
                    break;
                case AlphaNumericChar:
                    if (Char.IsLetterOrDigit(chr))
                        return true;
                    break;
                case AllChar:
                    // 'X' accepts only ASCII, so accented and other non-ASCII characters are
                    // refused.
                    if (chr < 128)
                        return true;
                    break;
            }
            return false;
        }

        protected bool IsMaskCharacterLiteral( char maskChar)
        {
            switch(maskChar)
            {
                case NumericChar:
                    return false;
                case AlphaNumericChar:
                    return false;
                case AllChar:
                    return false;
                default:
                    return true;
            }
        }

        protected bool IsMaskCharacterStringPlaceholder( char maskChar)
        {
            return !IsMaskCharacterLiteral(maskChar);
        }
        
        /// <summary>
        /// Checks only a prefix: a shorter string passes if each character fits the mask at its own
        /// position, while a longer one fails.
        /// </summary>
        protected virtual bool ValidateStringAgainstMask(string validateMe)
        {
            if (validateMe.Length > m_Masks.Length)
            {
                return false;
            }
            
            for (int i = 0; i < validateMe.Length; i++)
            {
                if ( ! ValidateMaskChar(m_Masks[i], validateMe[i]))
                {
                    return false;
                }
            }

            return true;
        }

        

        /// <summary>
        /// Called after a deletion. If the new text is the old text cut at its end and the next
        /// mask character is a literal, the last placeholder before that end is removed as well.
        /// With mask "99/99/9999", backspacing "12/" to "12" yields "1", so one backspace removes
        /// both the literal and the digit before it. Deletions elsewhere leave the text unchanged.
        /// </summary>
        protected virtual bool RemoveCharactersPriorToLiteralFromValidMaskedString(string validString, string origValue, out string adjustedString)
        {
            bool matchesOrig = true;
            adjustedString = validString;
            for (int i = 0; i < validString.Length; i++)
            {
                if (validString[i] != origValue[i])
                {
                    matchesOrig = false;
                    break;
                }
            }

            // m_Masks[validString.Length] is in range because the caller only gets here when the
            // new text is shorter than the old text and the old text is no longer than the mask.
            if(matchesOrig && IsMaskCharacterLiteral( m_Masks[validString.Length]))
            {
                int index = validString.Length - 1;
                for( ; matchesOrig && index >= 0; --index)
                {
                    if(IsMaskCharacterStringPlaceholder(m_Masks[index]))
                    {
                        break;
                    }
                }
                // index is -1 when no placeholder precedes the end, such as when the text holds
                // only leading literals; the text is then kept.
                if(index >= 0)
                {
                    adjustedString = validString.Substring(0, index);
                }
            }

            return true;
        }

        /// <summary>
        /// Called after growth: appends each literal that directly follows the text in the mask and
        /// stops at the first placeholder, so "12" becomes "12/" and "12/3" is unchanged.
        /// </summary>
        protected virtual bool AppendLiteralsToValidMaskedString(string validString, out string adjusted)
        {
            var sb = new System.Text.StringBuilder(validString);
            for(int i = validString.Length; i < m_Masks.Length; ++i)
            {
                if(! IsMaskCharacterLiteral(m_Masks[i]))
                {
                    break;
                }
                sb.Append(m_Masks[i]);
            }

            adjusted = sb.ToString();
            return true;
        }

        //overload this function in derived classes to 
        //do additional validation beyond just character match
        protected virtual bool ValidateValue(string validateMe)
        {
            return true;
        }
        

        
        /// <summary>
        /// Expects raw characters without literals: each mask literal is emitted by itself, and
        /// each placeholder consumes the next input character. Literals after the last consumed
        /// character are still emitted up to the next placeholder, so "12" gives "12/". An invalid
        /// character, or input left over when the mask ends, returns false with the masked form of
        /// empty input, which is just the mask's leading literals.
        /// </summary>
        public virtual bool GenerateMaskedString(string orig, out string masked)
        {
            bool status = true;

            char[] origCharArray = new char[orig.Length];
            Array.Copy(orig.ToCharArray(), origCharArray, orig.Length);

            var maskedSB = new System.Text.StringBuilder();

            int origCharArrayIndex = 0;
            int maskIndex = 0;
            for (maskIndex = 0; maskIndex < m_Masks.Length; maskIndex++)
            {
                char maskChar = m_Masks[maskIndex];
                if(IsMaskCharacterLiteral(maskChar))
                {
                    maskedSB.Append(maskChar);
                    continue;
                }

                if(origCharArrayIndex >= origCharArray.Length)
                {
                    break;
                }

                char origChar = origCharArray[origCharArrayIndex];
                if(ValidateMaskChar(maskChar, origChar))
                {
                    maskedSB.Append(origChar);
                    ++origCharArrayIndex;
                }
                else
                {
                    GenerateMaskedString("", out masked);
                    return false;
                }
            }
            
            if(origCharArrayIndex < origCharArray.Length)
            {
                GenerateMaskedString("", out masked);
                return false;
            }

            masked = maskedSB.ToString();
            return status;
        }

        public virtual bool ValidateAndAdjustStringAgainstMask(string validateMe, string origValue, out string adjustedString)
        {
            // A rejected string leaves adjustedString as the previous text.
            adjustedString = origValue;
            if (! ValidateStringAgainstMask(validateMe))
            {
               return false;
            }

            if(!ValidateValue(validateMe))
            {
                return false;
            }

            adjustedString = validateMe;
            // Adjustment applies only to pure growth or shrinking; equal lengths, such as a
            // replaced selection, keep the text as typed.
            if(origValue.Length <= m_Masks.Length && validateMe.Length < origValue.Length)
            {
                RemoveCharactersPriorToLiteralFromValidMaskedString(validateMe, origValue, out adjustedString);
            }
            else if(validateMe.Length > origValue.Length)
            {
                AppendLiteralsToValidMaskedString(validateMe, out adjustedString);
            }

            return true;
        }


        public virtual bool UnmaskString(string origValue, out string unmasked)
        {
            unmasked = "";
            if(!ValidateStringAgainstMask(origValue))
            {
                return false;
            }

            var sb = new System.Text.StringBuilder();
            for(int i = 0; i < origValue.Length; ++i)
            {
                // Keeps only characters at placeholder positions, e.g. "12/25/2000" gives
                // "12252000" with the date mask.
                if(IsMaskCharacterStringPlaceholder(m_Masks[i]))
                {
                    sb.Append(origValue[i]);
                }
            }

            unmasked = sb.ToString();
            return true;
        }
    }
}
