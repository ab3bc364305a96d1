namespace MiraDor.ViewModels
{
    /// <summary>
    /// Common helper for passing a Description and ID around, to use with bindings
    /// </summary>
    public class DisplayHelper
    {
        /// <summary>
        /// ID is passed on when an item is selected; Description is what the list shows.
        /// </summary>
        public int ID { get; set; }
        public string Description { get; set; }
    }
}
