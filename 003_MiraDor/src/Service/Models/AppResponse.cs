/*
 * API result model: success flag and message, plus inherited error flags.
 */
using System.Net.Http;

namespace MiraDor.Service.Models
{
    public class AppResponse : BaseClient
    {
        public bool Success { get; set; }
        public string Message { get; set; }
    }
}
