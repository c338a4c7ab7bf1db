/*
 * Maps a field's data type between the file's one-letter codes (C, N, D) and the reader's words
 * (Text, Numeric, Date). Both directions compare ignoring case and throw
 * ArgumentOutOfRangeException, named after the unmatched value, when nothing matches.
 * Mask.ConvertFileValueToReaderValue compares its field type against the reader words here to pick
 * a mask. Without an access modifier the class is internal, so only this assembly can use it.
 */
using System;

namespace NorraNex.Models.Conversion
{
    /// <summary>
    /// Contains designated values and functions for the FieldDataType field of FieldDescriptions.
    /// <para>Used to translate values b/t the Inventory csv file and the screen values.</para>
    /// </summary>
    class FieldDataType
    {
        /// <summary>
        /// Text is coded "C", not "T", so a file value of "T" throws.
        /// </summary>
        public const string IFILE_TEXT = "C";
        public const string IFILE_NUMERIC = "N";
        public const string IFILE_DATE = "D";

        public const string IREADER_TEXT    = "Text";
        public const string IREADER_NUMERIC = "Numeric";
        public const string IREADER_DATE    = "Date";

        public static string ConvertFileValueToReaderValue(string fileVal)
        {
            string readerVal;   // value to return 

            if (string.Compare(fileVal, IFILE_TEXT, StringComparison.OrdinalIgnoreCase) == 0)
            {
                readerVal = IREADER_TEXT;
            }
            else if (string.Compare(fileVal, IFILE_NUMERIC, StringComparison.OrdinalIgnoreCase) == 0)
            {
                readerVal = IREADER_NUMERIC;
            }
            else if (string.Compare(fileVal, IFILE_DATE, StringComparison.OrdinalIgnoreCase) == 0)
            {
                readerVal = IREADER_DATE;
            }
            else
            {
                throw new ArgumentOutOfRangeException(fileVal);
            }

            return readerVal;
        }

        /// <summary>
        /// Example: "numeric" gives "N", while "Number" matches nothing and throws.
        /// </summary>
        public static string ConvertReaderValueToFileValue(string readerVal)
        {
            string fileVal;     // value to return

            if (string.Compare(readerVal, IREADER_TEXT, StringComparison.OrdinalIgnoreCase) == 0)
            {
                fileVal = IFILE_TEXT;
            }
            else if (string.Compare(readerVal, IREADER_NUMERIC, StringComparison.OrdinalIgnoreCase) == 0)
            {
                fileVal = IFILE_NUMERIC;
            }
            else if (string.Compare(readerVal, IREADER_DATE, StringComparison.OrdinalIgnoreCase) == 0)
            {
                fileVal = IFILE_DATE;
            }
            else
            {
                throw new ArgumentOutOfRangeException(readerVal);
            }

            return fileVal;

        }

    }
}
