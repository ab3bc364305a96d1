/*
 * Plain data pair of a content block's code and its description text.
 */
namespace MiraDor.ViewModels
{
    public class ContentBlockHelper
    {
        public string Code { get; set; }
        public string Description { get; set; }
    }
}
