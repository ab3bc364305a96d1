using System.Collections.Generic;
using MiraDor.Utils;

namespace MiraDor.Portable.Model
{
    /// <summary>
    /// The inputs of one refrigerant calculation, handed from page to page until the result page.
    /// </summary>
    public class ModelCalculationDTO
    {
        public int ModelID { get; set; }
        public int ModelPipeChargeID { get; set; }
        public bool IsSplit { get; set; }
        public bool IsVRF { get; set; }
        public bool ShowDifferentSizesMessage { get; set; }
        public decimal MainPipeLength { get; set; }
        public decimal? BranchPipeLength { get; set; }
        public List<PipeSizesWithLengthDTO> PipeSizesWithLengths { get; set; }
        /// <summary>
        /// Indoor unit size mapped to the number of units of that size.
        /// </summary>
        public Dictionary<int, int> IndoorSizesWithUnits { get; set; }
    }
}
