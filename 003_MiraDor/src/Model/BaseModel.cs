/*
 * Shared base row with an ID primary key supplied by the caller (it is not auto-incremented) and
 * nullable audit fields.
 */
using SQLite;
using System;

namespace MiraDor.Model
{
    public class BaseModel
    {
        [PrimaryKey]
        public int ID { get; set; }
        public DateTime? AddedWhen { get; set; }
        public string AddedBy { get; set; }
        public DateTime? LastModified { get; set; }
    }
}
