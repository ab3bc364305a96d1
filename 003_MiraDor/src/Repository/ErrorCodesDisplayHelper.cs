/*
 * Result row for queries that return only an ErrorCodeID column.
 */
namespace MiraDor.Repository
{
    public class ErrorCodesDisplayHelper
    {
        public int ErrorCodeID { get; set; }
    }
}
