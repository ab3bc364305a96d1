/*
 * Holds a user name, role and web API token string together.
 */
namespace MiraDor
{
    public class WebApiTokenResult
    {
        public string UserName { get; set; }
        public string Role { get; set; }
        public string WebApiToken { get; set; }
    }
}
