/*
 * Login response holding the returned user name and role, plus inherited error flags.
 */
using MiraDor.Interfaces;
using MiraDor.Helpers;
using Xamarin.Forms;

namespace MiraDor.Service.Models
{
    public class AppAuthentication : BaseClient
    {
        public string UserName { get; set; }

        public string Role { get; set; }

    }
}
