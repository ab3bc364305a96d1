/*
 * Indoor unit capacity size value with an active flag.
 */
namespace MiraDor.Model
{
    public class IndoorUnitCapacitySizes : BaseModel
    {
        public int Size { get; set; }
        public bool IsActive { get; set; }
    }
}
