/*
 * Model type with flags that the queries filter on. IsActive and SortOrder shape the lists, and
 * IsEligibleForRefrigerantCalculator limits the refrigerant list. IsErrorCodesShown adds the
 * enter-error-code PCB entry.
 */
namespace MiraDor.Model
{
    public class ModelTypes : DescriptionModel
    {
        public bool IsErrorCodesShown { get; set; }
        public bool IsIndoorOptionsShown { get; set; }
        public bool IsOutdoorOptionsShown { get; set; }
        public bool IsActive { get; set; }
        public int SortOrder { get; set; }
        public bool IsEligibleForRefrigerantCalculator { get; set; }
        public bool IsCapacitySizesRequired { get; set; }
    }
}
