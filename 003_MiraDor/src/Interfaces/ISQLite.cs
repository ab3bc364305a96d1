using SQLite;

namespace MiraDor.Interfaces
{
    /// <summary>
    /// Platform service that opens the app's local database.
    /// </summary>
    public interface ISQLite
    {
        SQLiteAsyncConnection GetAsyncConnection();
    }
}
