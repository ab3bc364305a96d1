/*
 * Language row flagged as the default and as active or not.
 */
namespace MiraDor.Model
{
    public class Languages : DescriptionModel
    {
        public bool IsDefault { get; set; }
        public bool IsActive { get; set; }
    }
}
