using System;
using System.IO;
using MiraDor.Device;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MiraDor.Tests
{
    public class StartupTests
    {
        /// <summary>
        /// A fresh install with no sync server shows the splash page and the app's error toast for
        /// the failed connection, and back leaves the splash page in place; twice in one process.
        /// </summary>
        [Fact]
        public void FreshStartWithoutServerShowsSplashAndErrorToast()
        {
            var port = SyncServerFixture.FreePort();
            Environment.SetEnvironmentVariable("MIRADOR_API_URL", $"http://127.0.0.1:{port}/api/");
            try
            {
                for (var i = 0; i < 2; i++)
                {
                    var dataFolder = Path.Combine(Path.GetTempPath(), "mirador-test-" + Guid.NewGuid());
                    using (var phone = Phone.Start(dataFolder))
                    {
                        Assert.StartsWith("== SplashPage", phone.Screen);
                        Assert.Contains("1. Label: Syncing for the first time.", phone.Screen);
                        Assert.Contains($"TOAST Error : One or more errors occurred. (Connection refused (127.0.0.1:{port}))", phone.StartOutput);
                        Assert.True(phone.StartOutput.IndexOf("TOAST") < phone.StartOutput.IndexOf("== SplashPage"));

                        Assert.StartsWith("== SplashPage", phone.Send("back"));
                        Assert.False(phone.Ended);
                    }
                    Directory.Delete(dataFolder, true);
                }
            }
            finally
            {
                Environment.SetEnvironmentVariable("MIRADOR_API_URL", null);
            }
        }
    }
}
