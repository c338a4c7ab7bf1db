/*
 * Builds a field's reader mask, choosing by the field's reader data type from FieldDataType. Date
 * and Numeric fields ignore the file mask and get fixed patterns. Text fields keep their file mask
 * with its three placeholder characters swapped for the reader ones.
 */
using System;

namespace NorraNex.Models.Conversion
{
    /// <summary>
    /// Contains designated values and functions for the Mask field of the FieldDescriptions.
    /// <para>Used to translate values b/t the Inventory csv file and the screen values.</para>
    /// </summary>
    public class Mask
    {
        public const char IFILE_GENERALTEXTCHAR = '&';
        public const char IFILE_NUMERICCHAR     = '#';
        public const char IFILE_FORMATTEXTCHAR  = 'A';

        public const char IREADER_GENERALTEXTCHAR = 'X';
        public const char IREADER_NUMERICCHAR     = '9';
        public const char IREADER_FORMATTEXTCHAR  = 'N';

        public const string IMASK_DATE    = "99/99/9999";
        public const string IMASK_NUMERIC = "9999999999.99";

        public static string ConvertFileValueToReaderValue(string fileVal, string fieldType)
        {
            string readerVal;    // to return

            if (string.Compare(fieldType, FieldDataType.IREADER_DATE, StringComparison.OrdinalIgnoreCase) == 0)
            {
                readerVal = IMASK_DATE;
            }
            else if (string.Compare(fieldType, FieldDataType.IREADER_NUMERIC, StringComparison.OrdinalIgnoreCase) == 0)
            {
                readerVal = IMASK_NUMERIC;
            }
            else if (string.Compare(fieldType, FieldDataType.IREADER_TEXT, StringComparison.OrdinalIgnoreCase) == 0)
            {

                // No reader character is a file character replaced later, so the order of these
                // replacements does not matter: "&&-##A" becomes "XX-99N". Other characters,
                // including a lower-case "a", pass through unchanged, and a null fileVal throws
                // NullReferenceException here.
                readerVal = fileVal.Replace(Mask.IFILE_GENERALTEXTCHAR, Mask.IREADER_GENERALTEXTCHAR).
                    Replace(Mask.IFILE_NUMERICCHAR, Mask.IREADER_NUMERICCHAR).
                    Replace(Mask.IFILE_FORMATTEXTCHAR, Mask.IREADER_FORMATTEXTCHAR);
            }
            else
            {
                // fieldType must be a reader word, not a file code, so "C" or "D" throws here.
                throw new ArgumentOutOfRangeException(fieldType);
            }

            return readerVal;

        }

    }
}
