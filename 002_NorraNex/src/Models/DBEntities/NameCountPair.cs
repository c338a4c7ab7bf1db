/*
 * A plain name and count holder with no SQLite attributes.
 */
namespace NorraNex.Models.DBEntities
{
    public class NameCountPair
    {
        public string Name { get; set; }
        public int Count { get; set; }
    }
}
