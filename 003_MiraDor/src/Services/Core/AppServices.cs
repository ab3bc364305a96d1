using System;
using System.Linq;

namespace MiraDor.Services.Core
{
    /// <summary>
    /// Hands out the REST client that implements a service contract.
    /// </summary>
    public static class AppServices
    {
        /// <summary>
        /// A client that sends no user token, only the credentials its own calls carry.
        /// </summary>
        public static T GetNoAuth<T>()
        {
            var clientType = typeof(AppHttpClient).Assembly.GetTypes()
                .First(t => !t.IsAbstract && typeof(AppHttpClient).IsAssignableFrom(t) && typeof(T).IsAssignableFrom(t));
            return (T)Activator.CreateInstance(clientType, true);
        }
    }
}
