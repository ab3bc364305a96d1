/*
 * Description row tied to one language through LanguageID.
 */
namespace MiraDor.Model
{
    public class DetailsModel : DescriptionModel
    {
        public int LanguageID { get; set; }
    }
}
