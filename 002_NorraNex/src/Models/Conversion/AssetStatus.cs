/*
 * Translates asset status codes between the inventory file's letters, the reader's values, display
 * descriptions and AssetStatusEnum. The Convert methods compare ignoring case and throw
 * ArgumentOutOfRangeException when nothing matches. The Translate methods use exact,
 * case-sensitive switches and fall back to not-found. GetReaderValueDescription returns an empty
 * string for codes other than add, found or not-found. Add, found and not-found use the same
 * letter in file and reader form, so only no-action, update, verify and replace change spelling.
 */
using System;

namespace NorraNex.Models.Conversion
{
    /// <summary>
    /// Contains designated values and functions for the AssetStatus field of the Inventory Items.
    /// <para>Used to translate values b/t the Inventory csv file and the screen values.</para>
    /// </summary>
    public class AssetStatus
    {
        /// <summary>
        /// A single space, not an empty string. An empty or null file field matches nothing and
        /// makes ConvertFileValueToReaderValue throw.
        /// </summary>
        public const string ASSETSTATUS_FILE_NOACTION = " ";
        public const string ASSETSTATUS_FILE_UPDATE = "U";
        public const string ASSETSTATUS_FILE_VERIFY = "V";
        public const string ASSETSTATUS_FILE_REPLACE = "R";

        public const string ASSETSTATUS_FILE_ADD = "A";
        public const string ASSETSTATUS_FILE_FOUND = "F";
        public const string ASSETSTATUS_FILE_NOTFOUND = "N";

        public const string ASSETSTATUS_READER_NOACTION = "NOACTION";
        public const string ASSETSTATUS_READER_UPDATE = "UPDATE";
        public const string ASSETSTATUS_READER_VERIFY = "VERIFY";
        public const string ASSETSTATUS_READER_REPLACE = "REPLACE";

        /// <summary>
        /// These are the same letters as the file codes, so these three statuses pass through
        /// conversion unchanged in either direction.
        /// </summary>
        public const string ASSETSTATUS_READER_ADD = "A";
        public const string ASSETSTATUS_READER_FOUND = "F";
        public const string ASSETSTATUS_READER_NOTFOUND = "N";

        public const string ASSETSTATUS_DESCRIPTION_ADD = "New";
        public const string ASSETSTATUS_DESCRIPTION_FOUND = "Found";
        public const string ASSETSTATUS_DESCRIPTION_NOTFOUND = "Not Found";

        public const string NAME_ADD = "A";
        public const string NAME_FOUND = "F";
        public const string NAME_NOTFOUND = "N";

        /// <summary>
        /// Same text as the ASSETSTATUS_DESCRIPTION constants. GetReaderValueDescription reads
        /// those, while the Translate methods read these.
        /// </summary>
        public const string DESCRIPTION_ADD = "New";
        public const string DESCRIPTION_FOUND = "Found";
        public const string DESCRIPTION_NOTFOUND = "Not Found";

        /// <summary>
        /// Example: "u" matches ASSETSTATUS_FILE_UPDATE ignoring case and returns "UPDATE", and "n"
        /// returns "N".
        /// </summary>
        public static string ConvertFileValueToReaderValue(string fileVal)
        {
            string readerVal;   // value to return

            if (string.Compare(fileVal, ASSETSTATUS_FILE_NOACTION, StringComparison.OrdinalIgnoreCase) == 0)
            {
                readerVal = ASSETSTATUS_READER_NOACTION;
            }
            else if (string.Compare(fileVal, ASSETSTATUS_FILE_ADD, StringComparison.OrdinalIgnoreCase) == 0)
            {
                readerVal = ASSETSTATUS_READER_ADD;
            }
            else if (string.Compare(fileVal, ASSETSTATUS_FILE_UPDATE, StringComparison.OrdinalIgnoreCase) == 0)
            {
                readerVal = ASSETSTATUS_READER_UPDATE;
            }
            else if (string.Compare(fileVal, ASSETSTATUS_FILE_VERIFY, StringComparison.OrdinalIgnoreCase) == 0)
            {
                readerVal = ASSETSTATUS_READER_VERIFY;
            }
            else if (string.Compare(fileVal, ASSETSTATUS_FILE_REPLACE, StringComparison.OrdinalIgnoreCase) == 0)
            {
                readerVal = ASSETSTATUS_READER_REPLACE;
            }
            else if (string.Compare(fileVal, ASSETSTATUS_FILE_FOUND, StringComparison.OrdinalIgnoreCase) == 0)
            {
                readerVal = ASSETSTATUS_READER_FOUND;
            }
            else if (string.Compare(fileVal, ASSETSTATUS_FILE_NOTFOUND, StringComparison.OrdinalIgnoreCase) == 0)
            {
                readerVal = ASSETSTATUS_READER_NOTFOUND;
            }
            else
            {
                // The unmatched value is passed as the exception's parameter name, so for "X" the
                // message names "X".
                throw new ArgumentOutOfRangeException(fileVal);
            }

            return readerVal;
        }

        /// <summary>
        /// Inverse of ConvertFileValueToReaderValue, also case-insensitive: "verify" gives "V" and
        /// "f" gives "F".
        /// </summary>
        public static string ConvertReaderValueToFileValue(string readerVal)
        {
            string fileVal;     // value to return

            if (string.Compare(readerVal, ASSETSTATUS_READER_NOACTION, StringComparison.OrdinalIgnoreCase) == 0)
            {
                // No-action is written back as one space, not as an empty field.
                fileVal = ASSETSTATUS_FILE_NOACTION;
            }
            else if (string.Compare(readerVal, ASSETSTATUS_READER_ADD, StringComparison.OrdinalIgnoreCase) == 0)
            {
                fileVal = ASSETSTATUS_FILE_ADD;
            }
            else if (string.Compare(readerVal, ASSETSTATUS_READER_UPDATE, StringComparison.OrdinalIgnoreCase) == 0)
            {
                fileVal = ASSETSTATUS_FILE_UPDATE;
            }
            else if (string.Compare(readerVal, ASSETSTATUS_READER_VERIFY, StringComparison.OrdinalIgnoreCase) == 0)
            {
                fileVal = ASSETSTATUS_FILE_VERIFY;
            }
            else if (string.Compare(readerVal, ASSETSTATUS_READER_REPLACE, StringComparison.OrdinalIgnoreCase) == 0)
            {
                fileVal = ASSETSTATUS_FILE_REPLACE;
            }
            else if (string.Compare(readerVal, ASSETSTATUS_READER_FOUND, StringComparison.OrdinalIgnoreCase) == 0)
            {
                fileVal = ASSETSTATUS_FILE_FOUND;
            }
            else if (string.Compare(readerVal, ASSETSTATUS_READER_NOTFOUND, StringComparison.OrdinalIgnoreCase) == 0)
            {
                fileVal = ASSETSTATUS_FILE_NOTFOUND;
            }
            else
            {
                throw new ArgumentOutOfRangeException(readerVal);
            }

            return fileVal;
        }

        /// <summary>
        /// Case-insensitive, so "a" gives "New". "UPDATE" or "NOACTION" give string.Empty rather
        /// than an exception.
        /// </summary>
        public static string GetReaderValueDescription(string readerVal)
        {
            string desc;

            if (string.Compare(readerVal, ASSETSTATUS_READER_ADD, StringComparison.OrdinalIgnoreCase) == 0)
            {
                desc = AssetStatus.ASSETSTATUS_DESCRIPTION_ADD;
            }
            else if (string.Compare(readerVal, ASSETSTATUS_READER_FOUND, StringComparison.OrdinalIgnoreCase) == 0)
            {
                desc = AssetStatus.ASSETSTATUS_DESCRIPTION_FOUND;
            }
            else if (string.Compare(readerVal, ASSETSTATUS_READER_NOTFOUND, StringComparison.OrdinalIgnoreCase) == 0)
            {
                desc = AssetStatus.ASSETSTATUS_DESCRIPTION_NOTFOUND;
            }
            else
            {
                desc = string.Empty;
            }

            return desc;
        }

        /// <summary>
        /// A switch on a string is case-sensitive, so "f" falls to default and becomes NOTFOUND. A
        /// null name also lands in default.
        /// </summary>
        public static AssetStatusEnum TranslateNameToEnum(string name)
        {
            AssetStatusEnum status;

            switch(name)
            {
                case AssetStatus.NAME_ADD:
                {
                    status = AssetStatusEnum.Add;
                    break;
                }

                case AssetStatus.NAME_FOUND:
                {
                    status = AssetStatusEnum.FOUND;
                    break;
                }

                // NOTFOUND shares its block with default, so any unrecognised name counts as not
                // found instead of throwing.
                case AssetStatus.NAME_NOTFOUND:
                default:
                {
                    status = AssetStatusEnum.NOTFOUND;
                    break;
                }

            }

            return status;
        }

        /// <summary>
        /// Any value other than Add or FOUND, including one outside the declared members, yields
        /// "N".
        /// </summary>
        public static string TranslateEnumToName(AssetStatusEnum status)
        {
            string name;

            switch (status)
            {
                case AssetStatusEnum.Add:
                {
                    name = AssetStatus.NAME_ADD;
                    break;
                }

                case AssetStatusEnum.FOUND:
                {
                    name = AssetStatus.NAME_FOUND;
                    break;
                }

                case AssetStatusEnum.NOTFOUND:
                default:
                {
                    name = AssetStatus.NAME_NOTFOUND;
                    break;
                }
            }

            return name;
        }

        /// <summary>
        /// Add gives "New" and FOUND gives "Found". Every other value gives "Not Found".
        /// </summary>
        public static string TranslateEnumToDescription(AssetStatusEnum status)
        {
            string description;

            switch (status)
            {
                case AssetStatusEnum.Add:
                    {
                        description = AssetStatus.DESCRIPTION_ADD;
                        break;
                    }

                case AssetStatusEnum.FOUND:
                    {
                        description = AssetStatus.DESCRIPTION_FOUND;
                        break;
                    }
                case AssetStatusEnum.NOTFOUND:
                default:
                    {
                        description = AssetStatus.DESCRIPTION_NOTFOUND;
                        break;
                    }
            }

            return description;
        }

        /// <summary>
        /// Gives the same result as TranslateNameToEnum followed by TranslateEnumToDescription: "A"
        /// gives "New", and an unknown or lower-case name gives "Not Found".
        /// </summary>
        public static string TranslateNameToDescription(string name)
        {
            string description;

            switch (name)
            {
                case AssetStatus.NAME_ADD:
                {
                    description = AssetStatus.DESCRIPTION_ADD;
                    break;
                }

                case AssetStatus.NAME_FOUND:
                {
                    description = AssetStatus.DESCRIPTION_FOUND;
                    break;
                }

                case AssetStatus.NAME_NOTFOUND:
                default:
                {
                    description = AssetStatus.DESCRIPTION_NOTFOUND;
                    break;
                }

            }

            return description;
        }

        /// <summary>
        /// Exact, case-sensitive match on the text. "found", or "New " with a trailing space, maps
        /// to "N".
        /// </summary>
        public static string TranslateDescriptionToName(string desc)
        {
            string name;

            switch (desc)
            {
                case AssetStatus.DESCRIPTION_ADD:
                    {
                        name = AssetStatus.NAME_ADD;
                        break;
                    }

                case AssetStatus.DESCRIPTION_FOUND:
                    {
                        name = AssetStatus.NAME_FOUND;
                        break;
                    }
                case AssetStatus.DESCRIPTION_NOTFOUND:
                default:
                    {
                        name = AssetStatus.NAME_NOTFOUND;
                        break;
                    }
            }

            return name;
        }
    }
}
