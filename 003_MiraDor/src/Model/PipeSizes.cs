/*
 * Pipe size in millimetres and as inch text, with an active flag.
 */
namespace MiraDor.Model
{
    public class PipeSizes : BaseModel
    {
        public decimal DiameterMillimetres { get; set; }
        public string DiameterInches { get; set; }
        public bool IsActive { get; set; }
    }
}
