/*
 * Refrigerant charge data for one model, main pipe size and system type. The branch pipe size,
 * factory charge, maximum length and per-metre extra charges are nullable and may be missing.
 */
namespace MiraDor.Model
{
    public class ModelPipeCharges : BaseModel
    {
        public int MainPipeSizeID { get; set; }
        public bool IsActive { get; set; }
        public int? BranchPipeSizeID { get; set; }
        public int SystemTypeID { get; set; }
        public decimal? FactoryChargeKg { get; set; }
        public decimal? FactoryChargePipeLength { get; set; }
        public int? MaxPipeLength { get; set; }
        public decimal? AdditionalChargeMainPipePerMetre { get; set; }
        public decimal? AdditionalChargeBranchPipePerMetre { get; set; }
        public int ModelID { get; set; }
    }
}
