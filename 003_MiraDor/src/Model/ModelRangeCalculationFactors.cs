/*
 * Factor for one model range and pipe size. Only active rows are queried.
 */
namespace MiraDor.Model
{
    public class ModelRangeCalculationFactors : BaseModel
    {
        public int ModelRangeID { get; set; }
        public int PipeSizeID { get; set; }
        public decimal CalculationFactor { get; set; }
        public bool IsActive { get; set; }
    }
}
