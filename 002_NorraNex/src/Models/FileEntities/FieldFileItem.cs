/*
 * Describes one field entry of an inventory file: name, type, mask, level-field flag and selection
 * list.
 */
using System.Collections.Generic;

namespace NorraNex.Models.FileEntities
{
    public class FieldFileItem
    {
        public string FieldName { get; set; }
        public string FieldType { get; set; }
        public bool IsLevelField { get; set; }
        public string Mask { get; set; }
        public List<string> SelectionList { get; set; }

        public FieldFileItem()
        {
        }
    }
}
