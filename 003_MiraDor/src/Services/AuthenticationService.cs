/*
 * Logs a user in through the unauthenticated REST client and decides whether the result counts as
 * authenticated. The lazily created single instance holds IsAuthenticated, which every Login call
 * overwrites, so a failed login clears an earlier success. On success the user name, password and
 * role go to the persistent Settings helper. ForgetUser clears those settings and asks the
 * platform clean service to remove stored data.
 */
using MiraDor.Helpers;
using MiraDor.Interfaces;
using MiraDor.Service.Models;
using MiraDor.Services.Contracts;
using MiraDor.Services.Core;
using Xamarin.Forms;
using System.Threading.Tasks;
using System.Net;

namespace MiraDor.Services
{
    public class AuthenticationService
    {
        #region Singleton

        private static AuthenticationService _instance = null;
        public static AuthenticationService Instance
        {
            get
            {
                return _instance ?? (_instance = new AuthenticationService());
            }
        }

        #endregion

        public bool IsAuthenticated
        {
            get; set;
        }

        private AuthenticationService() { }
        public async Task<AppAuthentication> Login(string userName, string password)
        {
            var appAuthenticationClient = AppServices.GetNoAuth<IAuthenticationRESTService>();

            AppAuthentication appAuthentication = await appAuthenticationClient.Login(userName, password);

            if (appAuthentication.HasNoConnection)
                throw new WebException("No Connection");

            string role = appAuthentication.Role;

            // Needs a non-empty user name and role, and the role must not read "not allowed" in
            // any letter case, so "Not Allowed" fails.
            IsAuthenticated = !string.IsNullOrEmpty(appAuthentication.UserName) && !string.IsNullOrEmpty(appAuthentication.Role) && appAuthentication.Role.ToLower() != "not allowed";

            if (IsAuthenticated)
            {
                MiraDor.Helpers.Settings.UserName = userName;
                MiraDor.Helpers.Settings.UserPassword = password;
                MiraDor.Helpers.Settings.UserRole = role;
            }

            return appAuthentication;
        }
        public static async void ForgetUser()
        {
            Settings.Clear();

            await DependencyService.Get<ICleanService>().RemoveAll();
        }
    }
}
