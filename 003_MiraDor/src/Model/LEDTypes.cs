/*
 * LED type row that holds only inherited ID, audit and Description fields.
 */
namespace MiraDor.Model
{
    public class LEDTypes : DescriptionModel
    {
    }
}
