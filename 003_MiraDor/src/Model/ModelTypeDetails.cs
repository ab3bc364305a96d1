/*
 * Description and help text for one model type in one language.
 */
namespace MiraDor.Model
{
    public class ModelTypeDetails : DetailsModel
    {
        public int ModelTypeID { get; set; }
        public string HelpText { get; set; }
    }
}
