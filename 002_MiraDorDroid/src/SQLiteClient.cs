/*
 * Supplies the ISQLite implementation, registered with Xamarin.Forms' DependencyService, that
 * opens the app's SQLite database after deleting any old database files still in the personal
 * folder.
 */
using System.IO;
using System.Linq;
using SQLite;

[assembly: Xamarin.Forms.Dependency(typeof(MiraDor.Droid.SQLiteClient))]
namespace MiraDor.Droid
{
    public class SQLiteClient : Interfaces.ISQLite
    {
        public SQLiteAsyncConnection GetAsyncConnection()
        {
            string documentsPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);

            if (!Directory.Exists(documentsPath))
            {
                Directory.CreateDirectory(documentsPath);
            }

            try
            {
                // An IOException from a delete ends the cleanup; remaining old files stay, and the
                // connection is still opened.
                var relevantOldDatabasePaths = Locator.OldDatabaseFiles.Where(oldDb => File.Exists(Path.Combine(documentsPath, oldDb)));
                foreach (var databasePath in relevantOldDatabasePaths)
                {
                    File.Delete(Path.Combine(documentsPath, databasePath));
                }
            }
            catch (IOException)
            {
            }

            // FullMutex lets the connection be shared across threads.
            return new SQLiteAsyncConnection(Path.Combine(documentsPath, Locator.CurrentDatabaseFile),
                SQLiteOpenFlags.ReadWrite | SQLiteOpenFlags.Create | SQLiteOpenFlags.FullMutex, true);
        }

        public void RemoveAllData()
        {

        }
    }
}
