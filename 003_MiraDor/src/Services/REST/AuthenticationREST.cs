/*
 * Login contract over REST: it builds the auth/login endpoint address, then sends a request with
 * basic credentials from the user name and password, read back as AppAuthentication.
 */
using MiraDor.Interfaces;
using MiraDor.Service.Models;
using MiraDor.Services.Contracts;
using System.Threading.Tasks;
using MiraDor.Helpers;
using MiraDor.Services.Core;

namespace MiraDor.Services.REST
{
    internal class AuthenticationREST : AppHttpClient, IAuthenticationRESTService
    {
        public async Task<AppAuthentication> Login(string username, string password)
        {
            string endpoint = await ApiUri.Create("auth/login");
            return await RequestAsync<AppAuthentication>(endpoint, false, CreateBasicCredentials(username, password));
        }
    }
}
