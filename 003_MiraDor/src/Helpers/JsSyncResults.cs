/*
 * Result shapes for the sync web API. A generic envelope holds a success flag, a message, an item
 * count and an item list, and each subclass sets the item type. JsSyncResult collects
 * JsSyncSingleResult entries. Each entry holds untyped items for one entity type and sync type,
 * and the date window covers the whole sync.
 */
using System;
using System.Collections.Generic;

namespace MiraDor.Helpers
{
    /// <summary>
    ///     This class stores the results from the sync webapi, formatted for JavaScript
    /// </summary>
    public class JsSyncGenericResult<T> where T : class
    {
        public bool Success { get; set; }
        public string Message { get; set; }
        /// <summary>
        /// Set separately from ItemList, and nothing here keeps the two equal.
        /// </summary>
        public int ItemCount { get; set; }
        public List<T> ItemList { get; set; }
    }

    public class JsSyncResult : JsSyncGenericResult<JsSyncSingleResult>
    {
        public IEnumerable<string> EntityTypes { get; set; }
        public IEnumerable<SyncTypeEnum> SyncTypes { get; set; }
        public DateTime DateFrom { get; set; }
        public DateTime DateTo { get; set; }
    }

    public class JsSyncSingleResult : JsSyncGenericResult<Object>
    {
        public string EntityType { get; set; }
        public SyncTypeEnum SyncType { get; set; }
    }
    
    public class JsSyncEntitiesOrderedResult : JsSyncGenericResult<String>
    {
    }
}
