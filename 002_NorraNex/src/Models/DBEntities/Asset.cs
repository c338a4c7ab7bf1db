/*
 * Holds one asset record as a SQLite row whose editable data is a fixed set of string columns,
 * each an Original/Updated pair: one tag, three tracking levels and twelve numbered values. The
 * nested enum numbers these 32 columns. The static helpers turn a tracking level (1–3) or value
 * number (1–12) into the matching Original or Updated member, or turn a member into its property
 * name. Callers then read or write a column through the int indexer, which takes either kind, or
 * through the Get/Set Original and Updated methods, which accept only their own kind and throw on
 * the other. No call order is required, and each accessor switches on the identifier and touches
 * exactly one property.
 */
using System;
using System.Linq;
using SQLite;
using static NorraNex.Models.DBEntities.Asset;

namespace NorraNex.Models.DBEntities
{
    /// <summary>
    /// Instances are table rows, so every public get/set property becomes a column except the
    /// indexer, which is marked Ignore. Each Original and its Updated partner are separate string
    /// columns, and an unset one stays null.
    /// </summary>
    public class Asset
    {
        /// <summary>
        /// Numbers run from 1 to 32 with no gaps, so every int that passes the indexer's range
        /// check names a member. Original members are always odd and each Updated is the next even
        /// number.
        /// </summary>
        public enum AssetValueFields
        {
            /// <summary>
            /// The tag pair takes the lowest values, 1 and 2, so 1 is the indexer's lower bound.
            /// </summary>
            TagValueOriginal = 1,
            TagValueUpdated = 2,

            /// <summary>
            /// Tracking level L uses 2L+1 for Original and 2L+2 for Updated, so levels occupy 3
            /// through 8, e.g. level 2 is 5 and 6.
            /// </summary>
            TrackingLevel1Original = 3,
            TrackingLevel1Updated = 4,
            TrackingLevel2Original = 5,
            TrackingLevel2Updated = 6,
            TrackingLevel3Original = 7,
            TrackingLevel3Updated = 8,

            /// <summary>
            /// Value N uses 2N+7 for Original and 2N+8 for Updated, so values occupy 9 through 32,
            /// e.g. Value5 is 17 and 18.
            /// </summary>
            Value1Original = 9,
            Value1Updated = 10,
            Value2Original = 11,
            Value2Updated = 12,
            Value3Original = 13,
            Value3Updated = 14,
            Value4Original = 15,
            Value4Updated = 16,
            Value5Original = 17,
            Value5Updated = 18,
            Value6Original = 19,
            Value6Updated = 20,
            Value7Original = 21,
            Value7Updated = 22,
            Value8Original = 23,
            Value8Updated = 24,
            Value9Original = 25,
            Value9Updated = 26,
            Value10Original = 27,
            Value10Updated = 28,
            Value11Original = 29,
            Value11Updated = 30,
            Value12Original = 31,
            /// <summary>
            /// Value12Updated is the highest member at 32, which sets the indexer's upper bound. A
            /// member added after it raises that bound; without a matching case, the indexer
            /// returns an empty string for it and the Get/Set methods throw.
            /// </summary>
            Value12Updated = 32
        }

        /// <summary>
        /// The database assigns AssetId on insert, so a new Asset holds 0 until it is saved.
        /// </summary>
        [PrimaryKey, AutoIncrement]
        public int AssetId { get; set; }

        /// <summary>
        /// InventoryId and FasAssetId are plain int columns with no foreign-key attribute, so
        /// nothing in this class checks them against other rows.
        /// </summary>
        public int InventoryId { get; set; }
        public int FasAssetId { get; set; }
        /// <summary>
        /// Description, Location and Status are free text with no length or value checks in this
        /// class.
        /// </summary>
        public string Description { get; set; }
        public string Location { get; set; }
        public string Status { get; set; }
        /// <summary>
        /// ImagePath is stored only as text; nothing here opens or checks the path.
        /// </summary>
        public string ImagePath { get; set; }

        // Phase2 - tracking field/value
        public string TagValueOriginal { get; set; }
        /// <summary>
        /// Each Updated column is independent of its Original partner: setting one never touches
        /// the other, so comparing the two is left to callers.
        /// </summary>
        public string TagValueUpdated { get; set; }

        // Phase2 - tracking fields/values
        public string TrackingLevel1Original { get; set; }
        /// <summary>
        /// Only levels 1 to 3 exist as properties, and the level helpers below reject any other
        /// level number.
        /// </summary>
        public string TrackingLevel1Updated { get; set; }
        public string TrackingLevel2Original { get; set; }
        public string TrackingLevel2Updated { get; set; }
        public string TrackingLevel3Original { get; set; }
        public string TrackingLevel3Updated { get; set; }

        // Phase 3 - asset fields/values
        public string Value1Original { get; set; }
        /// <summary>
        /// The twelve numbered pairs follow one pattern: value N is reached through
        /// GetAssetFieldOriginalIdentifier(N) and GetAssetFieldUpdatedIdentifier(N).
        /// </summary>
        public string Value1Updated { get; set; }
        public string Value2Original { get; set; }
        public string Value2Updated { get; set; }
        public string Value3Original { get; set; }
        public string Value3Updated { get; set; }
        public string Value4Original { get; set; }
        public string Value4Updated { get; set; }
        public string Value5Original { get; set; }
        public string Value5Updated { get; set; }
        public string Value6Original { get; set; }
        public string Value6Updated { get; set; }
        public string Value7Original { get; set; }
        public string Value7Updated { get; set; }
        public string Value8Original { get; set; }
        public string Value8Updated { get; set; }
        public string Value9Original { get; set; }
        public string Value9Updated { get; set; }
        public string Value10Original { get; set; }
        public string Value10Updated { get; set; }
        public string Value11Original { get; set; }
        public string Value11Updated { get; set; }
        public string Value12Original { get; set; }
        public string Value12Updated { get; set; }

        /// <summary>
        /// No member of this class assigns LastUpdated, so it stays DateTime.MinValue until a
        /// caller sets it.
        /// </summary>
        public DateTime LastUpdated { get; set; }
        public string Notes { get; set; }
        /// <summary>
        /// GPSLocation is a single string, and any coordinate format is up to whoever writes it.
        /// </summary>
        public string GPSLocation { get; set; }

        /// <summary>
        /// The tag has only one pair, so these take no argument and return 1 and 2 respectively.
        /// </summary>
        public static AssetValueFields GetTagValueOriginalIdentifier() { return AssetValueFields.TagValueOriginal; }
        public static AssetValueFields GetTagValueUpdatedIdentifier() { return AssetValueFields.TagValueUpdated; }

        /// <summary>
        /// Maps tracking level 1, 2 or 3 to its Original member, e.g. 2 gives
        /// TrackingLevel2Original (5). Any other level, including 0 or a negative, throws
        /// ArgumentException with the level as its message, such as "4".
        /// </summary>
        public static AssetValueFields GetTrackingLevelOriginalIdentifier(int level)
        {
            // Out-of-range levels are rejected before the switch, so the switch only receives 1 to
            // 3.
            if (level < 1 || level > 3)
            {
                throw new ArgumentException(level.ToString());
            }

            switch (level)
            {
                case 1:
                    {
                        return AssetValueFields.TrackingLevel1Original;
                    }
                case 2:
                    {
                        return AssetValueFields.TrackingLevel2Original;
                    }
                case 3:
                    {
                        return AssetValueFields.TrackingLevel3Original;
                    }
                default:
                    {
                        throw new ArgumentException(level.ToString());
                    }
            }
        }

        /// <summary>
        /// Has the same contract as the Original lookup but returns the even member, e.g. level 3
        /// gives TrackingLevel3Updated (8). Levels outside 1–3 throw ArgumentException.
        /// </summary>
        public static AssetValueFields GetTrackingLevelUpdatedIdentifier(int level)
        {
            if (level < 1 || level > 3)
            {
                throw new ArgumentException(level.ToString());
            }

            switch (level)
            {
                case 1:
                    {
                        return AssetValueFields.TrackingLevel1Updated;
                    }
                case 2:
                    {
                        return AssetValueFields.TrackingLevel2Updated;
                    }
                case 3:
                    {
                        return AssetValueFields.TrackingLevel3Updated;
                    }
                default:
                    {
                        throw new ArgumentException(level.ToString());
                    }
            }
        }

        /// <summary>
        /// Maps value number 1–12 to its Original member, whose int is 2N+7, so 1 gives 9 and 12
        /// gives 31. Numbers outside 1–12 throw ArgumentException carrying the number as the
        /// message.
        /// </summary>
        public static AssetValueFields GetAssetFieldOriginalIdentifier(int fieldNumber)
        {
            // The limit of 12 matches the twelve Value pairs. Raising it without new properties
            // and cases would send the new numbers to the default throw.
            if (fieldNumber < 1 || fieldNumber > 12)
            {
                throw new ArgumentException(fieldNumber.ToString());
            }

            switch (fieldNumber)
            {
                case 1:
                    {
                        return AssetValueFields.Value1Original;
                    }
                case 2:
                    {
                        return AssetValueFields.Value2Original;
                    }
                case 3:
                    {
                        return AssetValueFields.Value3Original;
                    }
                case 4:
                    {
                        return AssetValueFields.Value4Original;
                    }
                case 5:
                    {
                        return AssetValueFields.Value5Original;
                    }
                case 6:
                    {
                        return AssetValueFields.Value6Original;
                    }
                case 7:
                    {
                        return AssetValueFields.Value7Original;
                    }
                case 8:
                    {
                        return AssetValueFields.Value8Original;
                    }
                case 9:
                    {
                        return AssetValueFields.Value9Original;
                    }
                case 10:
                    {
                        return AssetValueFields.Value10Original;
                    }
                case 11:
                    {
                        return AssetValueFields.Value11Original;
                    }
                case 12:
                    {
                        return AssetValueFields.Value12Original;
                    }
                default:
                    {
                        throw new ArgumentException(fieldNumber.ToString());
                    }
            }
        }

        /// <summary>
        /// Counterpart of the lookup above: N gives member 2N+8, e.g. 4 gives Value4Updated (16).
        /// For the same N, the two lookups yield adjacent numbers, with the Original one less.
        /// </summary>
        public static AssetValueFields GetAssetFieldUpdatedIdentifier(int fieldNumber)
        {
            if (fieldNumber < 1 || fieldNumber > 12)
            {
                throw new ArgumentException(fieldNumber.ToString());
            }

            switch (fieldNumber)
            {
                case 1:
                    {
                        return AssetValueFields.Value1Updated;
                    }
                case 2:
                    {
                        return AssetValueFields.Value2Updated;
                    }
                case 3:
                    {
                        return AssetValueFields.Value3Updated;
                    }
                case 4:
                    {
                        return AssetValueFields.Value4Updated;
                    }
                case 5:
                    {
                        return AssetValueFields.Value5Updated;
                    }
                case 6:
                    {
                        return AssetValueFields.Value6Updated;
                    }
                case 7:
                    {
                        return AssetValueFields.Value7Updated;
                    }
                case 8:
                    {
                        return AssetValueFields.Value8Updated;
                    }
                case 9:
                    {
                        return AssetValueFields.Value9Updated;
                    }
                case 10:
                    {
                        return AssetValueFields.Value10Updated;
                    }
                case 11:
                    {
                        return AssetValueFields.Value11Updated;
                    }
                case 12:
                    {
                        return AssetValueFields.Value12Updated;
                    }
                default:
                    {
                        throw new ArgumentException(fieldNumber.ToString());
                    }
            }
        }

        /// <summary>
        /// Returns the name of the property that an identifier stands for. The strings are written
        /// out literally, so renaming a property or enum member needs the matching string here
        /// changed as well.
        /// </summary>
        public static string GetAssetFieldNameFromIdentifier(AssetValueFields identifier)
        {
            switch (identifier)
            {
                // The cases are not in enum order here, since TrackingLevel1Original comes first.
                // Each member still appears exactly once, and switch order does not affect the
                // result.
                case AssetValueFields.TrackingLevel1Original:
                    {
                        return "TrackingLevel1Original";
                    }
                case AssetValueFields.TagValueOriginal:
                    {
                        return "TagValueOriginal";
                    }
                case AssetValueFields.TagValueUpdated:
                    {
                        return "TagValueUpdated";
                    }
                case AssetValueFields.TrackingLevel1Updated:
                    {
                        return "TrackingLevel1Updated";
                    }
                case AssetValueFields.TrackingLevel2Original:
                    {
                        return "TrackingLevel2Original";
                    }
                case AssetValueFields.TrackingLevel2Updated:
                    {
                        return "TrackingLevel2Updated";
                    }
                case AssetValueFields.TrackingLevel3Original:
                    {
                        return "TrackingLevel3Original";
                    }
                case AssetValueFields.TrackingLevel3Updated:
                    {
                        return "TrackingLevel3Updated";
                    }
                case AssetValueFields.Value1Original:
                    {
                        return "Value1Original";
                    }
                case AssetValueFields.Value1Updated:
                    {
                        return "Value1Updated";
                    }
                case AssetValueFields.Value2Original:
                    {
                        return "Value2Original";
                    }
                case AssetValueFields.Value2Updated:
                    {
                        return "Value2Updated";
                    }
                case AssetValueFields.Value3Original:
                    {
                        return "Value3Original";
                    }
                case AssetValueFields.Value3Updated:
                    {
                        return "Value3Updated";
                    }
                case AssetValueFields.Value4Original:
                    {
                        return "Value4Original";
                    }
                case AssetValueFields.Value4Updated:
                    {
                        return "Value4Updated";
                    }
                case AssetValueFields.Value5Original:
                    {
                        return "Value5Original";
                    }
                case AssetValueFields.Value5Updated:
                    {
                        return "Value5Updated";
                    }
                case AssetValueFields.Value6Original:
                    {
                        return "Value6Original";
                    }
                case AssetValueFields.Value6Updated:
                    {
                        return "Value6Updated";
                    }
                case AssetValueFields.Value7Original:
                    {
                        return "Value7Original";
                    }
                case AssetValueFields.Value7Updated:
                    {
                        return "Value7Updated";
                    }
                case AssetValueFields.Value8Original:
                    {
                        return "Value8Original";
                    }
                case AssetValueFields.Value8Updated:
                    {
                        return "Value8Updated";
                    }
                case AssetValueFields.Value9Original:
                    {
                        return "Value9Original";
                    }
                case AssetValueFields.Value9Updated:
                    {
                        return "Value9Updated";
                    }
                case AssetValueFields.Value10Original:
                    {
                        return "Value10Original";
                    }
                case AssetValueFields.Value10Updated:
                    {
                        return "Value10Updated";
                    }
                case AssetValueFields.Value11Original:
                    {
                        return "Value11Original";
                    }
                case AssetValueFields.Value11Updated:
                    {
                        return "Value11Updated";
                    }
                case AssetValueFields.Value12Original:
                    {
                        return "Value12Original";
                    }
                case AssetValueFields.Value12Updated:
                    {
                        return "Value12Updated";
                    }
                default:
                    {
                        // Reached by any int cast to the enum outside 1–32. The message is then
                        // the bare number, e.g. "0", because such a value has no member name.
                        throw new ArgumentException(identifier.ToString());
                    }
            }
        }

        // indexing to support dynamic access to asset fields.
        // *** NOTE:  assumes indexing from enum AssetValueFields ***
        // step 1.  value:    get/set using field names
        // step 2.  function: get/set using field identifiers (aka indexes)
        // step 3.  function: get/set selected field identifiers using common tracking level/asset field number indexes
        [Ignore]
        public string this[int index]
        {
            // Unlike the typed Get methods, this accepts both Original and Updated numbers. It
            // returns null instead of throwing for numbers outside the enum's range: this[0] and
            // this[33] are null, while this[9] is Value1Original.
            get
            {
                // The bounds are recomputed from the enum (via System.Linq's Cast, Min and Max) on
                // every access, currently 1 and 32, so the range follows the enum's lowest and
                // highest values with no hard-coded limit.
                if (index < Enum.GetValues(typeof(AssetValueFields)).Cast<int>().Min() || index > Enum.GetValues(typeof(AssetValueFields)).Cast<int>().Max())
                {
                    return null;
                }

                // Because the enum has no gaps, each number that passes the check matches exactly
                // one case below.
                var converted = (AssetValueFields)index;
                // Starts as an empty string, so an in-range number that no case matches would
                // return empty rather than null. A property holding null is still returned as
                // null.
                string value = string.Empty;

                switch (converted)
                {
                    case AssetValueFields.TagValueOriginal:
                        value = TagValueOriginal;
                        break;
                    case AssetValueFields.TrackingLevel1Original:
                        value = TrackingLevel1Original;
                        break;
                    case AssetValueFields.TrackingLevel2Original:
                        value = TrackingLevel2Original;
                        break;
                    case AssetValueFields.TrackingLevel3Original:
                        value = TrackingLevel3Original;
                        break;
                    // Index 2N+7 reads Value N's Original column, e.g. this[13] returns
                    // Value3Original.
                    case AssetValueFields.Value1Original:
                        value = Value1Original;
                        break;
                    case AssetValueFields.Value2Original:
                        value = Value2Original;
                        break;
                    case AssetValueFields.Value3Original:
                        value = Value3Original;
                        break;
                    case AssetValueFields.Value4Original:
                        value = Value4Original;
                        break;
                    case AssetValueFields.Value5Original:
                        value = Value5Original;
                        break;
                    case AssetValueFields.Value6Original:
                        value = Value6Original;
                        break;
                    case AssetValueFields.Value7Original:
                        value = Value7Original;
                        break;
                    case AssetValueFields.Value8Original:
                        value = Value8Original;
                        break;
                    case AssetValueFields.Value9Original:
                        value = Value9Original;
                        break;
                    case AssetValueFields.Value10Original:
                        value = Value10Original;
                        break;
                    case AssetValueFields.Value11Original:
                        value = Value11Original;
                        break;
                    case AssetValueFields.Value12Original:
                        value = Value12Original;
                        break;

                    // The Updated members are grouped after the Originals here, unlike the enum's
                    // interleaved order. The switch matches by value, so the grouping has no
                    // effect.
                    case AssetValueFields.TagValueUpdated:
                        value = TagValueUpdated;
                        break;
                    case AssetValueFields.TrackingLevel1Updated:
                        value = TrackingLevel1Updated;
                        break;
                    case AssetValueFields.TrackingLevel2Updated:
                        value = TrackingLevel2Updated;
                        break;
                    case AssetValueFields.TrackingLevel3Updated:
                        value = TrackingLevel3Updated;
                        break;
                    // Even index 2N+8 reads Value N's Updated column, e.g. this[28] returns
                    // Value10Updated.
                    case AssetValueFields.Value1Updated:
                        value = Value1Updated;
                        break;
                    case AssetValueFields.Value2Updated:
                        value = Value2Updated;
                        break;
                    case AssetValueFields.Value3Updated:
                        value = Value3Updated;
                        break;
                    case AssetValueFields.Value4Updated:
                        value = Value4Updated;
                        break;
                    case AssetValueFields.Value5Updated:
                        value = Value5Updated;
                        break;
                    case AssetValueFields.Value6Updated:
                        value = Value6Updated;
                        break;
                    case AssetValueFields.Value7Updated:
                        value = Value7Updated;
                        break;
                    case AssetValueFields.Value8Updated:
                        value = Value8Updated;
                        break;
                    case AssetValueFields.Value9Updated:
                        value = Value9Updated;
                        break;
                    case AssetValueFields.Value10Updated:
                        value = Value10Updated;
                        break;
                    case AssetValueFields.Value11Updated:
                        value = Value11Updated;
                        break;
                    case AssetValueFields.Value12Updated:
                        value = Value12Updated;
                        break;
                }

                return value;
            }
            // Mirrors the getter: out-of-range numbers are ignored with no exception and no change
            // to the asset, and a null value is stored as given.
            set
            {
                // Uses the same per-call enum bounds as the getter, so this[33] = "x" does
                // nothing.
                if (index < Enum.GetValues(typeof(AssetValueFields)).Cast<int>().Min() || index > Enum.GetValues(typeof(AssetValueFields)).Cast<int>().Max())
                {
                    return;
                }

                var converted = (AssetValueFields)index;

                // Writes exactly one property and leaves its Original or Updated partner as it
                // was, e.g. this[10] sets only Value1Updated.
                switch (converted)
                {
                    // Index 1 writes TagValueOriginal and index 2 writes TagValueUpdated; no index
                    // writes both.
                    case AssetValueFields.TagValueOriginal:
                        TagValueOriginal = value;
                        break;
                    case AssetValueFields.TrackingLevel1Original:
                        TrackingLevel1Original = value;
                        break;
                    case AssetValueFields.TrackingLevel2Original:
                        TrackingLevel2Original = value;
                        break;
                    case AssetValueFields.TrackingLevel3Original:
                        TrackingLevel3Original = value;
                        break;
                    case AssetValueFields.Value1Original:
                        Value1Original = value;
                        break;
                    case AssetValueFields.Value2Original:
                        Value2Original = value;
                        break;
                    case AssetValueFields.Value3Original:
                        Value3Original = value;
                        break;
                    case AssetValueFields.Value4Original:
                        Value4Original = value;
                        break;
                    case AssetValueFields.Value5Original:
                        Value5Original = value;
                        break;
                    case AssetValueFields.Value6Original:
                        Value6Original = value;
                        break;
                    case AssetValueFields.Value7Original:
                        Value7Original = value;
                        break;
                    case AssetValueFields.Value8Original:
                        Value8Original = value;
                        break;
                    case AssetValueFields.Value9Original:
                        Value9Original = value;
                        break;
                    case AssetValueFields.Value10Original:
                        Value10Original = value;
                        break;
                    case AssetValueFields.Value11Original:
                        Value11Original = value;
                        break;
                    case AssetValueFields.Value12Original:
                        Value12Original = value;
                        break;

                    case AssetValueFields.TagValueUpdated:
                        TagValueUpdated = value;
                        break;
                    case AssetValueFields.TrackingLevel1Updated:
                        TrackingLevel1Updated = value;
                        break;
                    case AssetValueFields.TrackingLevel2Updated:
                        TrackingLevel2Updated = value;
                        break;
                    case AssetValueFields.TrackingLevel3Updated:
                        TrackingLevel3Updated = value;
                        break;
                    case AssetValueFields.Value1Updated:
                        Value1Updated = value;
                        break;
                    case AssetValueFields.Value2Updated:
                        Value2Updated = value;
                        break;
                    case AssetValueFields.Value3Updated:
                        Value3Updated = value;
                        break;
                    case AssetValueFields.Value4Updated:
                        Value4Updated = value;
                        break;
                    case AssetValueFields.Value5Updated:
                        Value5Updated = value;
                        break;
                    case AssetValueFields.Value6Updated:
                        Value6Updated = value;
                        break;
                    case AssetValueFields.Value7Updated:
                        Value7Updated = value;
                        break;
                    case AssetValueFields.Value8Updated:
                        Value8Updated = value;
                        break;
                    case AssetValueFields.Value9Updated:
                        Value9Updated = value;
                        break;
                    case AssetValueFields.Value10Updated:
                        Value10Updated = value;
                        break;
                    case AssetValueFields.Value11Updated:
                        Value11Updated = value;
                        break;
                    case AssetValueFields.Value12Updated:
                        Value12Updated = value;
                        break;
                }
            }
        }

        /// <summary>
        /// Reads one Original column by identifier and returns its stored string, which is null if
        /// the column was never set. Passing an Updated member such as Value1Updated reaches the
        /// default and throws ArgumentException; it does not return the paired value.
        /// </summary>
        public string GetOriginalValue(AssetValueFields originalFieldIdentifier)
        {
            string result = string.Empty;

            switch (originalFieldIdentifier)
            {
                // The tag and tracking Originals come first, then Value1 to Value12, covering the
                // odd identifiers 1, 3, 5, 7 and 9 through 31.
                case AssetValueFields.TagValueOriginal:
                    {
                        result = TagValueOriginal;
                        break;
                    }
                case AssetValueFields.TrackingLevel1Original:
                    {
                        result = TrackingLevel1Original;
                        break;
                    }
                case AssetValueFields.TrackingLevel2Original:
                    {
                        result = TrackingLevel2Original;
                        break;
                    }
                case AssetValueFields.TrackingLevel3Original:
                    {
                        result = TrackingLevel3Original;
                        break;
                    }
                case AssetValueFields.Value1Original:
                    {
                        result = Value1Original;
                        break;
                    }
                case AssetValueFields.Value2Original:
                    {
                        result = Value2Original;
                        break;
                    }
                case AssetValueFields.Value3Original:
                    {
                        result = Value3Original;
                        break;
                    }
                case AssetValueFields.Value4Original:
                    {
                        result = Value4Original;
                        break;
                    }
                case AssetValueFields.Value5Original:
                    {
                        result = Value5Original;
                        break;
                    }
                case AssetValueFields.Value6Original:
                    {
                        result = Value6Original;
                        break;
                    }
                case AssetValueFields.Value7Original:
                    {
                        result = Value7Original;
                        break;
                    }
                case AssetValueFields.Value8Original:
                    {
                        result = Value8Original;
                        break;
                    }
                case AssetValueFields.Value9Original:
                    {
                        result = Value9Original;
                        break;
                    }
                case AssetValueFields.Value10Original:
                    {
                        result = Value10Original;
                        break;
                    }
                case AssetValueFields.Value11Original:
                    {
                        result = Value11Original;
                        break;
                    }
                case AssetValueFields.Value12Original:
                    {
                        result = Value12Original;
                        break;
                    }
                default:
                    {
                        // Any Updated member or undefined number ends here, with the member name
                        // or the number as the message.
                        throw new ArgumentException(originalFieldIdentifier.ToString());
                    }
            }

            return result;
        }

        /// <summary>
        /// Stores value, null included, into one Original column and returns true. An identifier it
        /// cannot place throws ArgumentException, so the method never returns false.
        /// </summary>
        public bool SetOriginalValue(AssetValueFields originalFieldIdentifier, string value)
        {
            switch (originalFieldIdentifier)
            {
                // The tag is identifier 1, followed by tracking levels 1–3 at identifiers 3, 5 and
                // 7.
                case AssetValueFields.TagValueOriginal:
                    {
                        TagValueOriginal = value;
                        break;
                    }
                case AssetValueFields.TrackingLevel1Original:
                    {
                        TrackingLevel1Original = value;
                        break;
                    }
                case AssetValueFields.TrackingLevel2Original:
                    {
                        TrackingLevel2Original = value;
                        break;
                    }
                case AssetValueFields.TrackingLevel3Original:
                    {
                        TrackingLevel3Original = value;
                        break;
                    }
                // Identifier 2N+7 selects Value N's Original column, e.g. 15 writes
                // Value4Original.
                case AssetValueFields.Value1Original:
                    {
                        Value1Original = value;
                        break;
                    }
                case AssetValueFields.Value2Original:
                    {
                        Value2Original = value;
                        break;
                    }
                case AssetValueFields.Value3Original:
                    {
                        Value3Original = value;
                        break;
                    }
                case AssetValueFields.Value4Original:
                    {
                        Value4Original = value;
                        break;
                    }
                case AssetValueFields.Value5Original:
                    {
                        Value5Original = value;
                        break;
                    }
                case AssetValueFields.Value6Original:
                    {
                        Value6Original = value;
                        break;
                    }
                case AssetValueFields.Value7Original:
                    {
                        Value7Original = value;
                        break;
                    }
                case AssetValueFields.Value8Original:
                    {
                        Value8Original = value;
                        break;
                    }
                case AssetValueFields.Value9Original:
                    {
                        Value9Original = value;
                        break;
                    }
                case AssetValueFields.Value10Original:
                    {
                        Value10Original = value;
                        break;
                    }
                case AssetValueFields.Value11Original:
                    {
                        Value11Original = value;
                        break;
                    }
                case AssetValueFields.Value12Original:
                    {
                        Value12Original = value;
                        break;
                    }
                default:
                    {
                        // An Updated identifier throws here before any assignment, so no column
                        // changes when the call fails.
                        throw new ArgumentException(originalFieldIdentifier.ToString());
                    }
            }

            return true;
        }

        /// <summary>
        /// Reads one Updated column and is the even-numbered counterpart of GetOriginalValue. An
        /// Original member or undefined number throws ArgumentException, and the result is null for
        /// a column that was never written.
        /// </summary>
        public string GetUpdatedValue(AssetValueFields updatedFieldIdentifier)
        {
            string result = string.Empty;

            switch (updatedFieldIdentifier)
            {
                // TagValueUpdated is identifier 2. Tracking levels follow at 4, 6 and 8, and
                // values at 10 through 32.
                case AssetValueFields.TagValueUpdated:
                    {
                        result = TagValueUpdated;
                        break;
                    }
                case AssetValueFields.TrackingLevel1Updated:
                    {
                        result = TrackingLevel1Updated;
                        break;
                    }
                case AssetValueFields.TrackingLevel2Updated:
                    {
                        result = TrackingLevel2Updated;
                        break;
                    }
                case AssetValueFields.TrackingLevel3Updated:
                    {
                        result = TrackingLevel3Updated;
                        break;
                    }
                // Identifier 2N+8 returns Value N's Updated column, e.g. 20 returns Value6Updated.
                case AssetValueFields.Value1Updated:
                    {
                        result = Value1Updated;
                        break;
                    }
                case AssetValueFields.Value2Updated:
                    {
                        result = Value2Updated;
                        break;
                    }
                case AssetValueFields.Value3Updated:
                    {
                        result = Value3Updated;
                        break;
                    }
                case AssetValueFields.Value4Updated:
                    {
                        result = Value4Updated;
                        break;
                    }
                case AssetValueFields.Value5Updated:
                    {
                        result = Value5Updated;
                        break;
                    }
                case AssetValueFields.Value6Updated:
                    {
                        result = Value6Updated;
                        break;
                    }
                case AssetValueFields.Value7Updated:
                    {
                        result = Value7Updated;
                        break;
                    }
                case AssetValueFields.Value8Updated:
                    {
                        result = Value8Updated;
                        break;
                    }
                case AssetValueFields.Value9Updated:
                    {
                        result = Value9Updated;
                        break;
                    }
                case AssetValueFields.Value10Updated:
                    {
                        result = Value10Updated;
                        break;
                    }
                case AssetValueFields.Value11Updated:
                    {
                        result = Value11Updated;
                        break;
                    }
                case AssetValueFields.Value12Updated:
                    {
                        result = Value12Updated;
                        break;
                    }
                default:
                    {
                        // Original members land here, so each side of a pair must be read through
                        // its own method or through the indexer.
                        throw new ArgumentException(updatedFieldIdentifier.ToString());
                    }
            }

            return result;
        }

        /// <summary>
        /// Writes one Updated column and returns true, leaving the matching Original untouched,
        /// e.g. SetUpdatedValue(Value2Updated, "x") keeps Value2Original as it was.
        /// </summary>
        public bool SetUpdatedValue(AssetValueFields updatedFieldIdentifier, string value)
        {
            switch (updatedFieldIdentifier)
            {
                // The tag is identifier 2, followed by tracking levels 1–3 at identifiers 4, 6 and
                // 8.
                case AssetValueFields.TagValueUpdated:
                    {
                        TagValueUpdated = value;
                        break;
                    }
                case AssetValueFields.TrackingLevel1Updated:
                    {
                        TrackingLevel1Updated = value;
                        break;
                    }
                case AssetValueFields.TrackingLevel2Updated:
                    {
                        TrackingLevel2Updated = value;
                        break;
                    }
                case AssetValueFields.TrackingLevel3Updated:
                    {
                        TrackingLevel3Updated = value;
                        break;
                    }
                // Identifier 2N+8 selects Value N's Updated column, e.g. 24 writes Value8Updated.
                case AssetValueFields.Value1Updated:
                    {
                        Value1Updated = value;
                        break;
                    }
                case AssetValueFields.Value2Updated:
                    {
                        Value2Updated = value;
                        break;
                    }
                case AssetValueFields.Value3Updated:
                    {
                        Value3Updated = value;
                        break;
                    }
                case AssetValueFields.Value4Updated:
                    {
                        Value4Updated = value;
                        break;
                    }
                case AssetValueFields.Value5Updated:
                    {
                        Value5Updated = value;
                        break;
                    }
                case AssetValueFields.Value6Updated:
                    {
                        Value6Updated = value;
                        break;
                    }
                case AssetValueFields.Value7Updated:
                    {
                        Value7Updated = value;
                        break;
                    }
                case AssetValueFields.Value8Updated:
                    {
                        Value8Updated = value;
                        break;
                    }
                case AssetValueFields.Value9Updated:
                    {
                        Value9Updated = value;
                        break;
                    }
                case AssetValueFields.Value10Updated:
                    {
                        Value10Updated = value;
                        break;
                    }
                case AssetValueFields.Value11Updated:
                    {
                        Value11Updated = value;
                        break;
                    }
                case AssetValueFields.Value12Updated:
                    {
                        Value12Updated = value;
                        break;
                    }
                default:
                    {
                        // Original or undefined identifiers throw here before any property is set.
                        throw new ArgumentException(updatedFieldIdentifier.ToString());
                    }
            }

            // Reached only after a case has matched, because every failing identifier throws in
            // the default branch first.
            return true;
        }
    }
}
