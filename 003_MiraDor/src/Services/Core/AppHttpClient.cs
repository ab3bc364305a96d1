using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using MiraDor.Interfaces;
using Newtonsoft.Json;

namespace MiraDor.Services.Core
{
    /// <summary>
    /// Base of the REST clients: sends one request and reads its JSON result. A request that never
    /// reaches the server gives HasNoConnection, a failed status gives HasErrors.
    /// </summary>
    public abstract class AppHttpClient
    {
        protected async Task<T> RequestAsync<T>(string endpoint, bool post, AuthenticationHeaderValue credentials) where T : IClientApiModel, new()
        {
            using (var httpClient = new HttpClient())
            {
                httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                httpClient.DefaultRequestHeaders.Authorization = credentials;

                HttpResponseMessage response;
                try
                {
                    response = post ? await httpClient.PostAsync(endpoint, null) : await httpClient.GetAsync(endpoint);
                }
                catch (HttpRequestException)
                {
                    return new T { HasNoConnection = true };
                }

                if (!response.IsSuccessStatusCode)
                {
                    return new T { HasErrors = true };
                }

                return JsonConvert.DeserializeObject<T>(await response.Content.ReadAsStringAsync());
            }
        }

        protected AuthenticationHeaderValue CreateBasicCredentials(string username, string password)
        {
            return new AuthenticationHeaderValue("Basic",
                Convert.ToBase64String(Encoding.UTF8.GetBytes(string.Format("{0}:{1}", username, password))));
        }
    }
}
