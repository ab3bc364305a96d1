/*
 * Content block row whose Code is matched by the text lookups.
 */
namespace MiraDor.Model
{
    public class ContentBlocks : BaseModel
    {
        public string Code { get; set; }
    }
}
