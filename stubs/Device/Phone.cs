// The phone stand-in for tests: each Start is a fresh process as far as the app can tell. The
// device and the app are loaded into a new collectible AssemblyLoadContext (only the BCL shared),
// so every static of the app, Forms and the stand-ins starts anew; only strings cross over.
using System;
using System.IO;
using System.Reflection;
using System.Runtime.Loader;

namespace MiraDor.Device
{
    public sealed class Phone : IDisposable
    {
        private readonly AssemblyLoadContext _context;
        private readonly object _session;
        private readonly string[] _folders = Array.ConvertAll(Session.FolderVariables, Environment.GetEnvironmentVariable);

        private Phone(string dataFolder)
        {
            _context = new PhoneLoadContext();
            var device = _context.LoadFromAssemblyPath(typeof(Phone).Assembly.Location);
            _session = device.GetType(typeof(Session).FullName)
                .GetMethod(nameof(Session.Start)).Invoke(null, new object[] { dataFolder, null });
        }

        /// <summary>What was printed from the start until the first still screen.</summary>
        public string StartOutput => (string)Get(nameof(Session.StartOutput));

        /// <summary>The last screen printed.</summary>
        public string Screen => (string)Get(nameof(Session.Screen));

        public bool Ended => (bool)Get(nameof(Session.Ended));

        /// <summary>Boots the app like the exe and returns after the first still screen.</summary>
        public static Phone Start(string dataFolder)
        {
            return new Phone(dataFolder);
        }

        /// <summary>Runs one command; returns everything printed for it, the screen last.</summary>
        public string Send(string command)
        {
            return (string)_session.GetType().GetMethod(nameof(Session.Send)).Invoke(_session, new object[] { command });
        }

        public void Dispose()
        {
            _session.GetType().GetMethod(nameof(Session.Dispose)).Invoke(_session, null);
            for (var i = 0; i < _folders.Length; i++)
            {
                Environment.SetEnvironmentVariable(Session.FolderVariables[i], _folders[i]);
            }
            _context.Unload();
        }

        internal static bool IsShared(AssemblyName name)
        {
            return name.Name == "netstandard" || name.Name == "mscorlib" || name.Name.StartsWith("System.") || name.Name.StartsWith("Microsoft.");
        }

        private object Get(string property)
        {
            return _session.GetType().GetProperty(property).GetValue(_session);
        }

        private sealed class PhoneLoadContext : AssemblyLoadContext
        {
            private readonly string _folder = Path.GetDirectoryName(typeof(Phone).Assembly.Location);

            public PhoneLoadContext() : base("phone", isCollectible: true)
            {
            }

            protected override Assembly Load(AssemblyName name)
            {
                var path = Path.Combine(_folder, name.Name + ".dll");
                return !IsShared(name) && File.Exists(path) ? LoadFromAssemblyPath(path) : null;
            }
        }
    }
}
