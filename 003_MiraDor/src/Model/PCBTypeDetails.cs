/*
 * Description of one PCB type in one language.
 */
namespace MiraDor.Model
{
    public class PCBTypeDetails : DetailsModel
    {
        public int PCBTypeID { get; set; }
    }
}
