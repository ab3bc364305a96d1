namespace MiraDor.ViewModels
{
    /// <summary>
    /// Common helper for passing a Description and ID around and size to sort, to use with bindings
    /// </summary>
    public class DisplayHelperWithSizeForSorting
    {
        public int ID { get; set; }
        public string Description { get; set; }
        /// <summary>
        /// SizeForSort holds the value lists sort by, kept apart from the displayed text.
        /// </summary>
        public decimal SizeForSort { get; set; }
    }
}
