using System.IO;
using Xamarin.Forms;
using Newtonsoft.Json;

using NorraNex.Models.FileEntities;

namespace NorraNex.Services
{
    public class DataImport
    {
        public DataImport()
        {
        }

        /// <summary>
        /// Returns false when the file is missing, unreadable, malformed JSON or deserializes to
        /// null; invOut is only non-null on true. The reader is disposed on every path after it is
        /// obtained.
        /// </summary>
        public bool ImportDataFile(string filename, out InventoryFileItem invOut)
        {
            invOut = null;

            if (!DependencyService.Get<IInventoryFileOperations>().DoesInventoryFileExist(filename))
            {
                return false;
            }

            // Read file and deserialize json
            using (StreamReader reader = DependencyService.Get<IInventoryFileOperations>().ReadInventoryFile(filename))
            {
                return ImportDataFile(reader, out invOut);
            }
        }

        /// <summary>
        /// Unknown JSON members are ignored; a deserializer error or a null result both return
        /// false with invOut null. The caller owns the reader.
        /// </summary>
        public bool ImportDataFile(StreamReader sr, out InventoryFileItem invOut)
        {
            invOut = null;

            if (sr == null)
            {
                return false;
            }

            JsonSerializer serializer = new JsonSerializer
            {
                MissingMemberHandling = MissingMemberHandling.Ignore
            };

            try
            {
                invOut = (InventoryFileItem)serializer.Deserialize(sr, typeof(InventoryFileItem));
            }
            catch
            {
                return false;
            }

            if (invOut == null)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Copies the database by this fixed file name, which must match the one the ISQLite
        /// connection opens (SqliteService's SQLiteEx.db3).
        /// </summary>
        public bool CopyDatabase()
        {
            if (!DependencyService.Get<IInventoryFileOperations>().CopyDatabase("SQLiteEx.db3"))
            {
                return false;
            }

            return true;
        }
    }
}
