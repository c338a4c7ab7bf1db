/*
 * Reads an inventory JSON file through the platform's IInventoryFileOperations service into an
 * InventoryFileItem, and asks the same service to copy the database file. Both methods report
 * their outcome as a bool.
 */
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
        /// Returns false when the file is missing, no reader comes back, the JSON cannot be read
        /// into the type, or the result is null. invOut is non-null exactly when true is returned,
        /// and the reader is disposed on every path after it is opened.
        /// </summary>
        public bool ImportDataFile(string filename, out InventoryFileItem invOut)
        {
            invOut = null;

            if (!DependencyService.Get<IInventoryFileOperations>().DoesInventoryFileExist(filename))
            {
                return false;
            }

            // Read file and deserialize json
            StreamReader reader = DependencyService.Get<IInventoryFileOperations>().ReadInventoryFile(filename);
            if (reader == null)
            {
                return false;
            }

            JsonSerializer jsonSer = new JsonSerializer();

            // Json file string deserialize to object.
            try
            {
                invOut = (InventoryFileItem)jsonSer.Deserialize(reader, typeof(InventoryFileItem));
            }
            catch
            {
                if (reader != null)
                {
                    reader.Dispose();
                }

                return false;
            }

            if (invOut == null)
            {
                if (reader != null)
                {
                    reader.Dispose();
                }

                return false;
            }

            if(reader != null)
            {
                reader.Dispose();
            }

            return true;
        }

        /// <summary>
        /// Copies the database that the ISQLite connection opens into the inventory folder, under
        /// this fixed file name.
        /// </summary>
        public bool CopyDatabase()
        {
            // Passes on the service's result unchanged.
            if (!DependencyService.Get<IInventoryFileOperations>().CopyDatabase("NorraNexDB.db3"))
            {
                return false;
            }

            return true;
        }
    }
}
