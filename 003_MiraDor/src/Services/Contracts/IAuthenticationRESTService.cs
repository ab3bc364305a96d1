using System.Threading.Tasks;
using MiraDor.Service.Models;

namespace MiraDor.Services.Contracts
{
    public interface IAuthenticationRESTService
    {
        Task<AppAuthentication> Login(string username, string password);
    }
}
