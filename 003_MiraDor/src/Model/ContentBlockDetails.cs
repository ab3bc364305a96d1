/*
 * Description text for one content block in one language.
 */
namespace MiraDor.Model
{
    public class ContentBlockDetails : DetailsModel
    {
        public int ContentBlockID { get; set; }
    }
}
