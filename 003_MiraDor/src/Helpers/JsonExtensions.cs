/*
 * Treats text as JSON when its first non-blank character is '[' or '{'. A null string throws.
 */
using System;
namespace MiraDor.Helpers
{
    public static class JsonExtensions
    {
        public static bool IsJson(this string jsonData)
        {
            var trimmed = jsonData.Trim();
            return trimmed.Length > 0 && trimmed.Substring(0, 1).IndexOfAny(new[] { '[', '{' }) == 0;
        }
    }
}
