using SQLite;

namespace NorraNex.Services
{
    /// <summary>
    /// Platform service that opens the app's SQLite database.
    /// </summary>
    public interface ISQLite
    {
        SQLiteConnection GetConnection();
    }
}
