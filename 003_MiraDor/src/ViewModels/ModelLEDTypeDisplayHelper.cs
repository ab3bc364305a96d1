namespace MiraDor.ViewModels
{
    /// <summary>
    /// Common helper for passing a Description and ID around with 2 sets, too use on the Ref calc page
    /// </summary>
    public class ModelLEDTypeDisplayHelper
    {
        /// <summary>
        /// Primary and secondary pairs each keep a localised and an English description, plus texts
        /// for display.
        /// </summary>
        public int PrimaryID { get; set; }
        public string PrimaryDesc { get; set; }
        public string PrimaryDescEnglish { get; set; }
        public int SecondaryID { get; set; }
        public string SecondaryDesc { get; set; }
        public string SecondaryDescEnglish { get; set; }
        public string DisplayText { get; set; }
        public string PrimaryDisplayText { get; set; }
        public string SecondaryDisplayText { get; set; }
    }
}
