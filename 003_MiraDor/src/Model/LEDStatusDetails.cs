/*
 * Description of one LED status in one language.
 */
namespace MiraDor.Model
{
    public class LEDStatusDetails : DetailsModel
    {
        public int LEDStatusID { get; set; }
    }
}
