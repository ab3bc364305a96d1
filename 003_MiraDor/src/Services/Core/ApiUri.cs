using System;
using System.Threading.Tasks;

namespace MiraDor.Services.Core
{
    /// <summary>
    /// Builds the absolute address of a web API call. The base address is a setting: the
    /// MIRADOR_API_URL environment variable overrides the default.
    /// </summary>
    public static class ApiUri
    {
        public const string DefaultBaseAddress = "http://localhost:5080/api/";

        public static Task<string> Create(string relativePath)
        {
            var baseAddress = Environment.GetEnvironmentVariable("MIRADOR_API_URL") ?? DefaultBaseAddress;
            return Task.FromResult(baseAddress.TrimEnd('/') + "/" + relativePath);
        }
    }
}
