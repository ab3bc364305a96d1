using SQLite;
using System;

namespace MiraDor.Model
{
    /// <summary>
    /// Device-only settings kept apart from the synced tables, and not derived from BaseModel.
    /// </summary>
    public class LocalApplicationSettings
    {
        [PrimaryKey]
        public int ID { get; set; }

        /// <summary>
        /// Setting to record the date and time of the latest successful data synch via the webapi
        /// </summary>
        public DateTime LastSyncDate { get; set; }

        /// <summary>
        /// Setting to record the user-selected language
        /// </summary>
        public int LanguageID { get; set; }

        /// <summary>
        /// Authorisation key for webapi requests
        /// </summary>
        public string WebAPIToken { get; set; }

        /// <summary>
        /// Setting to record whether to download records via WiFi Only (true) or otherwise mobile data and wifi (false)
        /// </summary>
        public bool DownloadDataViaWIFI { get; set; }

        /// <summary>
        /// Setting to record version of installed application
        /// </summary>
        public string ApplicationVersion { get; set; }

        /// <summary>
        /// Setting to record whether the user has accepted the terms and conditions
        /// </summary>
        public bool AreTermsAndConditionsAccepted { get; set; }
    }
}
