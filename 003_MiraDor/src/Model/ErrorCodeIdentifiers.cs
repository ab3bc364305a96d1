/*
 * Maps one model type, PCB type and primary and secondary LED status combination to an error code.
 */
namespace MiraDor.Model
{
    public class ErrorCodeIdentifiers : BaseModel
    {
        public int ModelTypeID { get; set; }
        public int PCBTypeID { get; set; }
        public int PrimaryLEDStatusID { get; set; }
        public int SecondaryLEDStatusID { get; set; }
        public int ErrorCodeID { get; set; }
    }
}
