using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using MiraDor.Device;

namespace MiraDor.Tests
{
    /// <summary>
    /// The sync server stand-in on a free loopback port, with its own copy of the seed data, and
    /// the app pointed at it. Phones start on a fresh data folder, or on a copy of one where the
    /// first run was accepted against the seed data (made once per test run).
    /// </summary>
    public sealed class SyncServerFixture : IDisposable
    {
        private static readonly string Installed = Path.Combine(Path.GetTempPath(), "mirador-installed-" + Guid.NewGuid());
        private readonly WebApplication _server;
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "mirador-tests-" + Guid.NewGuid());

        public SyncServerFixture()
        {
            Directory.CreateDirectory(_folder);
            _server = SyncServer.SyncServerHost.Create(new[] { "--urls", "http://127.0.0.1:0", "--data", DataFile });
            _server.StartAsync().Wait();
            Environment.SetEnvironmentVariable("MIRADOR_API_URL", _server.Urls.First() + "/api/");
            if (!Directory.Exists(Installed))
            {
                using (var phone = Phone.Start(Installed))
                {
                    phone.Send("tap Accept");
                }
            }
        }

        public string DataFile => Path.Combine(_folder, "data.json");

        /// <summary>The mails the server was asked to send, one JSON object a line.</summary>
        public string Mails => File.Exists(Path.Combine(_folder, "mails.log")) ? File.ReadAllText(Path.Combine(_folder, "mails.log")) : "";

        public Phone StartFresh()
        {
            return Phone.Start(NewDataFolder());
        }

        /// <summary>A phone where the terms were accepted and the seed data synced on a first run.</summary>
        public Phone StartInstalled()
        {
            var copy = NewDataFolder();
            foreach (var file in Directory.GetFiles(Installed, "*", SearchOption.AllDirectories))
            {
                var target = Path.Combine(copy, Path.GetRelativePath(Installed, file));
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(file, target);
            }
            return Phone.Start(copy);
        }

        /// <summary>Changes the server's data; returns the data file's text as it was, to put back.</summary>
        public string Edit(Action<JsonNode> change)
        {
            var old = File.ReadAllText(DataFile);
            var data = JsonNode.Parse(old);
            change(data);
            File.WriteAllText(DataFile, data.ToJsonString());
            return old;
        }

        /// <summary>Changes one record on the server, stamped as modified now.</summary>
        public void Update(string entity, int id, string field, string value)
        {
            Edit(data =>
            {
                var record = data["records"][entity].AsArray().First(r => (int)r["ID"] == id);
                record[field] = value;
                record["LastModified"] = DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ssZ");
            });
        }

        /// <summary>Changes the API token the server accepts; returns the one it had.</summary>
        public string SetToken(string token)
        {
            string old = null;
            Edit(data =>
            {
                old = (string)data["webApiToken"];
                data["webApiToken"] = token;
            });
            return old;
        }

        public void Dispose()
        {
            _server.StopAsync().Wait();
            Environment.SetEnvironmentVariable("MIRADOR_API_URL", null);
            Directory.Delete(_folder, true);
        }

        /// <summary>A loopback port where nothing listens.</summary>
        public static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        private string NewDataFolder()
        {
            return Path.Combine(_folder, Guid.NewGuid().ToString());
        }
    }
}
