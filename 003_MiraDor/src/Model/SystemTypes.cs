/*
 * System type row. Lookups use only active rows, ordered by SortOrder.
 */
namespace MiraDor.Model
{
    public class SystemTypes : DescriptionModel
    {
        public int SortOrder { get; set; }
        public bool IsActive { get; set; }
    }
}
