/*
 * Deletes app data on Android and is registered with the Xamarin.Forms DependencyService as the
 * ICleanService implementation, so shared code resolves it by interface. DeleteAll removes PDFs
 * from the storage folder, RemoveAll deletes the database file and then the folder off the UI
 * thread, and ExitApp ends the process.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using MiraDor.Droid;
using MiraDor.Interfaces;

[assembly: Xamarin.Forms.Dependency(typeof(AppCleanService))]
namespace MiraDor.Droid
{
    public class AppCleanService : ICleanService
    {
        public void DeleteAll()
        {
            // GetFiles lists only top-level files and EndsWith is case-sensitive, so "A.PDF" is
            // kept; any IO error here reaches the caller.
            var foundPdfs = Directory.GetFiles(Storage.StorageFolder).Where(file => file.EndsWith(".pdf"));
            foreach (var file in foundPdfs)
            {
                File.Delete(file);
            }
        }

        public async Task<bool> RemoveAll()
        {
            return await Task.Run(() =>
            {
                try
                {
                    DeleteDabase();

                    if (Directory.Exists(Storage.StorageFolder))
                    {
                        // Without the recursive flag this throws on a non-empty folder, which the
                        // catch reports as false, though the database is already deleted.
                        Directory.Delete(Storage.StorageFolder);
                    }

                    return true;
                }
                catch (Exception)
                {
                    return false;
                }
            });
        }

        private void DeleteDabase()
        {
            string sqliteFilename = "MiraDor.db";
            string libraryPath = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
            string dbFile = Path.Combine(libraryPath, sqliteFilename);

            if (File.Exists(dbFile))
            {
                File.Delete(dbFile);
            }
        }


        void ICleanService.ExitApp()
        {
            Android.OS.Process.KillProcess(Android.OS.Process.MyPid());
        }
    }
}
