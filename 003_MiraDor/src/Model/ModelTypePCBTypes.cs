/*
 * Link row that joins model types to the PCB types they list.
 */
using SQLite;
namespace MiraDor.Model
{
    public class ModelTypePCBTypes : BaseModel
    {
        public int ModelTypeID { get; set; }
        public int PCBTypeID { get; set; }

    }
}
