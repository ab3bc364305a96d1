/*
 * Returns this assembly's version as text, computed from its full name on first call and cached
 * afterwards.
 */
using System;
using System.Reflection;

namespace MiraDor.Helpers
{
    public static class Version
    {
        static string _appVersion;

        public static string GetAppVersion()
        {
            if (string.IsNullOrEmpty(_appVersion))
            {
                var name = new AssemblyName(typeof(Version).GetTypeInfo().Assembly.FullName);
                _appVersion = name.Version.ToString();
            }

            return _appVersion;
        }
    }
}
