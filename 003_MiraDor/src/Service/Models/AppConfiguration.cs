/*
 * Client-side model of user identity, role and appearance settings, such as colours, logos and
 * portal address, with a version defaulting to zero.
 */
using MiraDor.Interfaces;

namespace MiraDor.Service.Models
{
    public class AppConfiguration : BaseClient
    {
        public string UserName { get; set; }

        public string Role { get; set; }

        public int Version { get; set; } = 0;

        public string FontColor { get; set; }

        public string BackgroundColor { get; set; }

        public string LogoUrl { get; set; }

        public string LogoBigUrl { get; set; }

        public string PortalUrl { get; set; }
    }
}
