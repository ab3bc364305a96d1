/*
 * Description and fault text for one error code in one language.
 */
namespace MiraDor.Model
{
    public class ErrorCodeDetails : DetailsModel
    {
        public int ErrorCodeID { get; set; }
        public string FaultDescription { get; set; }
    }
}
