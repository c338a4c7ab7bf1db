using System.IO;

namespace NorraNex.Services
{
    /// <summary>
    /// Platform service for inventory files, the database copy, photo folders and the temporary
    /// file an inventory is written to before upload.
    /// </summary>
    public interface IInventoryFileOperations
    {
        bool DoesInventoryFileExist(string filename);
        StreamReader ReadInventoryFile(string filename);
        byte[] ReadImageFile(string filename);
        bool CopyDatabase(string filename);
        bool DeleteInventoryImageFolder(int inventoryId);
        StreamWriter CreateTemporaryInventoryFile(string inventoryFileName);
        Stream ReadTemporaryInventoryFile(string inventoryFileName);
    }
}
