/*
 * Holds the display text for one enum field, and only one per field. EnumHelper.GetDescription
 * reads it back.
 */
using System;

namespace MiraDor.Helpers
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
    public class EnumDescriptionAttribute : Attribute
    {
        private readonly string _description;

        public string Description => _description;

        public EnumDescriptionAttribute(string description)
        {
            _description = description;
        }
    }
}
