/*
 * Description of one LED type in one language.
 */
namespace MiraDor.Model
{
    public class LEDTypeDetails : DetailsModel
    {
        public int LEDTypeID { get; set; }
    }
}
