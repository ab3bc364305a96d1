/*
 * Data model for a call outcome: endpoint, error flag and message, captured exception text and
 * HTTP status code, plus the shared error and no-connection flags.
 */
using System.Net;
using System.Net.Http;

using Newtonsoft.Json;
using MiraDor.Interfaces;

namespace MiraDor.Services.Core
{
    public class EndPointDTO : IClientApiModel
    {
        public bool Error { get; set; } = false;
        public string Message { get; set; } = null;
        public string ServiceEndPoint { get; set; } = null;
        public bool HasErrors { get; set; } = false;
        public bool HasNoConnection { get; set; } = false;
        public string ReceivedException { get; set; } = null;
        public HttpStatusCode ReceivedStatusCode { get; set; }
    }
}
