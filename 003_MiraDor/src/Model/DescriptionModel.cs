/*
 * Base row that adds Description text to the ID and audit fields.
 */
namespace MiraDor.Model
{
    public class DescriptionModel : BaseModel
    {
        public string Description { get; set; }
    }
}
