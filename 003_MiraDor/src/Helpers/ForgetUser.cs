/*
 * Calls AuthenticationService.ForgetUser, blanks the PIN and saves it, then goes to UserLoginPage.
 */
using MiraDor.Interfaces;
using MiraDor.Services;

namespace MiraDor.Helpers
{
    public static class ForgetUser
    {
        public static void Forget(IAppNavigationService nav)
        {
            AuthenticationService.ForgetUser();
            Settings.UserPIN = "";
            Settings.Save();
            nav.NavigateTo("UserLoginPage");
        }
    }
}
