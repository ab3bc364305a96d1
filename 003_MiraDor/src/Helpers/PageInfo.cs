/*
 * Holds a page key, its page and view-model types, and flags for re-initialising on navigation or
 * back.
 */
using System;

namespace MiraDor.Helpers
{
    public class PageInfo
    {
        public string PageKey { get; set; }

        public Type PageType { get; set; }

        public Type VMType { get; set; }

        public bool ReinitOnNavigateTo { get; set; }

        public bool ReinitOnBack { get; set; }
    }
}
