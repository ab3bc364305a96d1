/*
 * Links a model type and a PCB type to a primary and a secondary LED type.
 */
using SQLite;

namespace MiraDor.Model
{
    public class ModelTypeLEDTypes : BaseModel
    {
        public int ModelTypeID { get; set; }
        public int PCBTypeID { get; set; }
        public int PrimaryLEDTypeID { get; set; }
        public int SecondaryLEDTypeID { get; set; }
    }
}
