/*
 * Model range with PMultiplier and IMultiplier values and an active flag.
 */
namespace MiraDor.Model
{
    public class ModelRanges : BaseModel
    {
        public decimal PMultiplier { get; set; }
        public bool IsActive { get; set; }
        public decimal IMultiplier { get; set; }
    }
}
