using NorraNex.Services;
using SQLite;
using System;
using System.IO;

[assembly: Xamarin.Forms.Dependency(typeof(NorraNex.Droid.SqliteService))]
namespace NorraNex.Droid
{
    public class SqliteService : ISQLite
    {
        const string SQLLiteDBFile = "SQLiteEx.db3";
        public SQLiteConnection GetConnection()
        {
            string dbName = SQLLiteDBFile;

            string folderPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);

            string path = Path.Combine(folderPath, dbName);

            if (!File.Exists(path))
            {
                // create the file, closing its write stream
                File.Create(path).Dispose();

            }

            // The second argument makes SQLite-net store DateTime values as ticks.
            // Return the database connection 
            return new SQLiteConnection(path, true);
        }
    }
}
