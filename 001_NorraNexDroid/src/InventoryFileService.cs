using NorraNex.Services;
using System;
using System.IO;

[assembly: Xamarin.Forms.Dependency(typeof(NorraNex.Droid.InventoryFileService))]
namespace NorraNex.Droid
{
    /// <summary>
    /// Inventory files live in the app's external Downloads folder. The database and temporary
    /// files live in the personal (MyDocuments) folder.
    /// </summary>
    internal class InventoryFileService : IInventoryFileOperations
    {
        public InventoryFileService()
        {
        }

        /// <summary>
        /// Checks if the inventory file exists in the external files directory
        /// </summary>
        public bool DoesInventoryFileExist(string filename)
        {
            var directory = GetInventoryDirectory();
            var file = Path.Combine(directory, filename);
            var result = false;

            // Returns false when the Downloads directory is missing, as well as when the file is
            // missing.
            if (Directory.Exists(directory))
            {
                if (File.Exists(file))
                {
                    // file exist
                    result = true;
                }
                else
                {
                    // file does not exist
                    result = false;
                }
            }

            return result;
        }

        /// <summary>
        /// Read the inventory file from disk
        /// </summary>
        public StreamReader ReadInventoryFile(string filename)
        {
            if (!DoesInventoryFileExist(filename))
                return null;

            var directory = GetInventoryDirectory();
            var file = Path.Combine(directory, filename);

            StreamReader file_reader = null;

            try
            {
                // The caller owns the returned reader and must dispose it. Null means the file was
                // missing or could not be opened.
                file_reader = File.OpenText(file);
            }
            catch
            {
                file_reader?.Dispose();
                return null;
            }

            return file_reader;
        }

        /// <summary>
        /// Read the image file from disk
        /// </summary>
        public byte[] ReadImageFile(string filename)
        {
            // The existence check looks in the inventory directory, but the read below uses
            // filename exactly as given. A bare name is resolved against the working directory,
            // not that folder.
            if (!DoesInventoryFileExist(filename))
                return null;

            try
            {
                return File.ReadAllBytes(filename);
            }
            catch { }

            return null;
        }

        /// <summary>
        /// Gets the app's external downloads directory, which holds the inventory files
        /// </summary>
        private string GetInventoryDirectory()
        {
            // Get app context
            var app_context = MainApplication.ActivityContext;

            // GetExternalFilesDir can return null, for example when external storage is
            // unavailable. That throws here.
            return app_context.GetExternalFilesDir(Android.OS.Environment.DirectoryDownloads).AbsolutePath;
        }

        /// <summary>
        /// Copies the local SQLite database over inventory/filename, overwriting any existing file.
        /// Returns true even when there is no database to copy.
        /// </summary>
        public bool CopyDatabase(string filename)
        {
            // Get the directory path of the current inventory
            var directory = GetInventoryDirectory();

            // Get the target file path
            var file = Path.Combine(directory, filename);

            var db_filename = "SQLiteEx.db3";
            var db_folder_path = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
            var db_full_path = Path.Combine(db_folder_path, db_filename);

            // Copy database to a new file with the same name of the inventory file
            if (File.Exists(db_full_path))
            {
                File.Copy(db_full_path, file, true);
            }

            return true;
        }

        /// <summary>
        /// Deletes the target inventory's image folder
        /// </summary>
        /// <param name="inventoryId">Integer that specifies the inventory id</param>
        /// <returns>True if the folder was deleted with no problems, false otherwise</returns>
        public bool DeleteInventoryImageFolder(int inventoryId)
        {
            try
            {
                // Images are grouped per inventory as Pictures/Inventory-{id}. For example, id 42
                // gives Inventory-42.
                var root = MainApplication.ActivityContext.GetExternalFilesDir(Android.OS.Environment.DirectoryPictures).Path;

                if (!string.IsNullOrEmpty(root))
                {
                    var inventory_images_folder = Path.Combine(root, $"Inventory-{inventoryId}");
                    if (Directory.Exists(inventory_images_folder))
                    {
                        // The delete is recursive, so every image for that inventory is removed.
                        Directory.Delete(inventory_images_folder, true);
                    }
                }

                return true;
            }
            catch (Exception) { }
            return false;
        }

        public StreamWriter CreateTemporaryInventoryFile(string inventoryFileName)
        {
            var root_path = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
            var temp_file_path = Path.Combine(root_path, inventoryFileName);

            // Delete the temp file is exists
            if (File.Exists(temp_file_path))
            {
                // Deleting first means every write starts from an empty file.
                File.Delete(temp_file_path);
            }

            StreamWriter temp_file_writer = null;
            try
            {
                // The caller owns the writer. Null means the file could not be created.
                temp_file_writer = File.CreateText(temp_file_path);
            }
            catch
            {
                temp_file_writer?.Dispose();
                return null;
            };

            return temp_file_writer;
        }

        public Stream ReadTemporaryInventoryFile(string inventoryFileName)
        {
            var root_path = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
            var temp_file_path = Path.Combine(root_path, inventoryFileName);
            if (!File.Exists(temp_file_path))
                return null;

            FileStream temp_file_stream = null;
            try
            {
                // The caller owns the returned stream and must dispose it.
                temp_file_stream = File.OpenRead(temp_file_path);
            }
            catch
            {
                temp_file_stream?.Dispose();                
                return null;
            };

            return temp_file_stream;
        }

        public long GetTemporaryInventoryFileSize(string inventoryFileName)
        {
            var root_path = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
            var temp_file_path = Path.Combine(root_path, inventoryFileName);
            if(!File.Exists(temp_file_path))
            {
                // -1 marks a missing file, so callers can tell it apart from a file that exists
                // but is 0 bytes.
                return -1;
            }

            return new FileInfo(temp_file_path).Length;
        }
    }
}
