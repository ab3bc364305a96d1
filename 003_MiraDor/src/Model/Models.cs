/*
 * One product model, looked up by ID or by exact Name. Name lookups and lists include only active
 * models. A model with neither OutdoorUnitCapacity nor any pipe-charge rows is left out of the
 * refrigerant model list.
 */
namespace MiraDor.Model
{
    public class Models : BaseModel
    {
        public string Name { get; set; }
        public int ModelTypeID { get; set; }
        public bool IsActive { get; set; }
        public decimal CO2Multiplier { get; set; }
        public int? ModelRangeID { get; set; }
        public decimal? OutdoorUnitCapacity { get; set; }
        public int? MaxConnectedIndoorUnits { get; set; }
        public decimal? Skg { get; set; }
        public decimal? PreChargeKg { get; set; }
        public bool IsRefrigerantResultMessageShown { get; set; }
        public bool IUDependant { get; set; }
        public decimal MaxAdditionalCharge { get; set; }
        public bool ShowLengthWarning { get; set; }
    }
}
