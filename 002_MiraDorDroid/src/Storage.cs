/*
 * Gives static paths for app storage: an application-data folder, created on demand, and the
 * SQLite file inside the personal folder.
 */
using System;
using System.IO;

namespace MiraDor.Droid
{
    internal class Storage
    {
        public static string StorageFolder
        {
            get
            {
                // Checked on every get, so the folder is recreated if it was removed between
                // reads.
                var storageFolder = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
                if (!Directory.Exists(storageFolder))
                {
                    Directory.CreateDirectory(storageFolder);
                }

                return storageFolder;
            }
        }

        public static string DbPath
        {
            get
            {
                var sqliteFilename = "MiraDor.db";
                // Unlike StorageFolder, the folder is not created here.
                string documentsPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
                var path = Path.Combine(documentsPath, sqliteFilename);
                return path;
            }
        }
    }
}
