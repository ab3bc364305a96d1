/*
 * Stored row that holds a Version string on top of the base fields.
 */
using SQLite;

namespace MiraDor.Model
{
    public class Settings : BaseModel
    {
        public string Version { get; set; }
    }
}
