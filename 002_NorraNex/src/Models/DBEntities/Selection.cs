/*
 * A SQLite row holding one selectable name, description and value for an inventory and field id.
 */
using SQLite;

namespace NorraNex.Models.DBEntities
{
	public class Selection
	{
		[PrimaryKey, AutoIncrement]
		public int SelectionId { get; set; }

		public int InventoryId { get; set; }

		public int FieldId { get; set; }

		// Phase 2 fields
		public string Name { get; set; }
		public string Description { get; set; }
		public string SelectionValue { get; set; }
	}
}
