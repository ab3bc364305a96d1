namespace MiraDor.ViewModels
{
    /// <summary>
    /// Common helper for error display to use with bindings
    /// </summary>
    public class ErrorDisplayHelper
    {
        public string Code { get; set; }
        public string Description { get; set; }
        /// <summary>
        /// DescriptionOfFaultText carries the fault text shown with the code and its description.
        /// </summary>
        public string DescriptionOfFaultText { get; set; }
    }
}
