/*
 * Plain holder for one file or folder entry: ids, name, description, asset count, a field string,
 * folder flag, parent and drive ids, and shared flag.
 */
namespace NorraNex.Models
{
    public class OneDriveFileItem
    {
        public string Id { get; set; }
        public string FileName { get; set; }
        public string Description { get; set; }
        public int NumOfAssets { get; set; }
        public string Field { get; set; }
        public bool IsFolder { get; set; }
        public string ParentId { get; set; }
        public string DriveId { get; set; }
        public bool IsSharedWithMe { get; set; }

        public OneDriveFileItem()
        {
        }
    }
}
