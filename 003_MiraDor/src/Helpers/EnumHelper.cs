/*
 * Extension method that returns an enum value's EnumDescription text. It finds the text on the
 * field named by value.ToString(). A value without the attribute returns its field name.
 */
using System;
using System.Reflection;

namespace MiraDor.Helpers
{
    public static class EnumHelper
    {
        public static string GetDescription(this Enum value)
        {
            var attribute = value.GetType().GetRuntimeField(value.ToString())
                .GetCustomAttribute(typeof(EnumDescriptionAttribute));

            return attribute is EnumDescriptionAttribute attr ? attr.Description : value.ToString();
        }
    }
}
