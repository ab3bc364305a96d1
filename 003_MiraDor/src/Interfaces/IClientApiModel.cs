namespace MiraDor.Interfaces
{
    /// <summary>
    /// A web API result that records whether the request failed or never reached the server.
    /// </summary>
    public interface IClientApiModel
    {
        bool HasErrors { get; set; }

        bool HasNoConnection { get; set; }
    }
}
