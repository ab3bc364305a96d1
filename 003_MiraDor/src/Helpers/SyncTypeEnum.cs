namespace MiraDor.Helpers
{
    /// <summary>
    /// The kinds of change the sync web API reports. The names are sent in the query string.
    /// </summary>
    public enum SyncTypeEnum
    {
        ALL,
        NEW,
        UPDATED,
        DELETED
    }
}
