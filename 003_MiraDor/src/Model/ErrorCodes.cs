/*
 * Error code text that belongs to one model type.
 */
namespace MiraDor.Model
{
    public class ErrorCodes : BaseModel
    {
        public string Code { get; set; }
        public int ModelTypeID { get; set; }
    }
}
