/*
 * Runs first-run, later-start and menu sync flows against the fixture's server: a test changes
 * server records, starts a phone and compares the screens it shows. The class reads the data file
 * when built and writes it back in Dispose, and xUnit builds a new instance for each test, so
 * edits from Update, SetToken or Edit never reach the next test. Phones start fresh, where the
 * terms come first, or installed with the seed data accepted, or from a folder made by
 * InstalledWithWifiOnlyOff. Wi-Fi-only must be off for a later start to reach the server, because
 * this machine has no Wi-Fi.
 */
using System;
using System.IO;
using MiraDor.Device;
using Xunit;

namespace MiraDor.Tests
{
    /// <summary>
    /// First run, terms, later starts and the menu's Sync against the sync server stand-in. A test
    /// may change the server's data; it is put back after each test.
    /// </summary>
    public class SyncTests : IClassFixture<SyncServerFixture>, IDisposable
    {
        /// <summary>
        /// Screens end with a newline, so each use compares against the trimmed screen.
        /// </summary>
        private const string Terms = "== PlainTermsAndConditionsPage\n1. Label: TERMS AND CONDITIONS\n" +
            "2. Label: Test terms: by using this app you accept that results are indicative only.\n3. Button: Accept\n4. Button: Decline";
        private const string Menu = "== MainMenuPage\n1. Label: HOME\n2. Button: ☰\n3. Button: CALCULATE REFRIGERANT\n" +
            "4. Button: SEARCH FOR ERROR CODE\n5. Button: SCAN LABEL\n6. Button: Home\n7. Button: Scan";
        // ContentBlockDetails IDs of English texts on the server (German is the ID + 1).
        private const int TermsHeader = 241, TermsAccept = 237, SearchForErrorCode = 63;

        private readonly SyncServerFixture _server;
        /// <summary>
        /// The server's data file text from before this test, put back in Dispose.
        /// </summary>
        private readonly string _data;

        public SyncTests(SyncServerFixture server)
        {
            _server = server;
            // The fixture is shared by the whole class, but this runs for each test, so each test
            // keeps its own copy.
            _data = File.ReadAllText(server.DataFile);
        }

        public void Dispose()
        {
            // Without this, a version bump left behind would make later tests start on the terms
            // page.
            File.WriteAllText(_server.DataFile, _data);
        }

        [Fact]
        public void FirstRunShowsTheTermsTheServerSends()
        {
            // Both terms texts are changed on the server before a fresh start, so the terms page
            // can only show them if it reads them from the server.
            _server.Update("ContentBlockDetails", TermsHeader, "Description", "Conditions of use");
            _server.Update("ContentBlockDetails", TermsAccept, "Description", "I agree");
            using (var phone = _server.StartFresh())
            {
                Assert.Equal(Terms.Replace("TERMS AND CONDITIONS", "CONDITIONS OF USE").Replace("Accept", "I agree"), phone.Screen.Trim());
                // Back on the first-run terms page does not leave it or end the app.
                Assert.StartsWith("== PlainTermsAndConditionsPage", phone.Send("back"));
                Assert.False(phone.Ended);
            }
        }

        [Fact]
        public void AcceptOnFirstRunSyncsAllDataStoresTheSettingsAndOpensTheMenu()
        {
            using (var phone = _server.StartFresh())
            {
                phone.Send("tap Accept");
                Assert.Equal(Menu, phone.Screen.Trim());
                Assert.Contains("3. Button: About\n4. Button: Settings\n5. Button: Terms and conditions\n6. Button: Contact us\n7. Button: Sync data",
                    phone.Send("tap ☰"));
                // 1.0.0 is the version in the seed data, stored by the first sync.
                Assert.Contains("3. Label: Data version 1.0.0", phone.Send("tap About"));
                phone.Send("back");
                phone.Send("tap ☰");
                var settings = phone.Send("tap Settings");
                // After a first run, Wi-Fi-only is on and English is chosen.
                Assert.Contains("4. Switch: on", settings);
                Assert.Contains("6. Row: English | ✓\n7. Row: Deutsch\n", settings);
                phone.Send("back");
                // The model types come from the synced data.
                Assert.Contains("Row: Split air conditioner\n4. Row: VRF system\n", phone.Send("tap SEARCH FOR ERROR CODE"));
            }
        }

        [Fact]
        public void DeclineOnFirstRunEndsTheApp()
        {
            using (var phone = _server.StartFresh())
            {
                Assert.Contains("PROCESS KILLED", phone.Send("tap Decline"));
                Assert.True(phone.Ended);
            }
        }

        /// <summary>This machine has no Wi-Fi: with Wi-Fi-only on, a later start asks the server nothing.</summary>
        [Fact]
        public void LaterStartWithWifiOnlyOnOpensTheMenuWithoutAVersionCheck()
        {
            // The server has a newer version, yet the menu opens without terms, which shows no
            // version check was made.
            _server.Update("Settings", 1, "Version", "1.0.1");
            using (var phone = _server.StartInstalled())
            {
                Assert.Equal(Menu, phone.Screen.Trim());
            }
        }

        [Fact]
        public void LaterStartWithWifiOnlyOffAndTheSameVersionOpensTheMenu()
        {
            // Same version on server and phone, so the start goes straight to the menu.
            using (var phone = Phone.Start(InstalledWithWifiOnlyOff()))
            {
                Assert.Equal(Menu, phone.Screen.Trim());
            }
        }

        [Fact]
        public void LaterStartWithWifiOnlyOffAndNoServerShowsTheErrorOnTheSplashPage()
        {
            var folder = InstalledWithWifiOnlyOff();
            // The fixture's URL is kept so the finally block can put it back for the class's other
            // tests.
            var url = Environment.GetEnvironmentVariable("MIRADOR_API_URL");
            // A port where nothing listens, so the connection is refused.
            Environment.SetEnvironmentVariable("MIRADOR_API_URL", $"http://127.0.0.1:{SyncServerFixture.FreePort()}/api/");
            try
            {
                using (var phone = Phone.Start(folder))
                {
                    Assert.Contains("TOAST Error : One or more errors occurred. (Connection refused", phone.StartOutput);
                    // A later start shows a different splash text from the first run's.
                    Assert.Equal("== SplashPage\n1. Label: Syncing data, please wait...", phone.Screen.Trim());
                    Assert.StartsWith("== SplashPage", phone.Send("back"));
                }
            }
            finally
            {
                Environment.SetEnvironmentVariable("MIRADOR_API_URL", url);
            }
        }

        /// <summary>The terms come in the chosen language, and accepting syncs what changed since the last sync.</summary>
        [Fact]
        public void NewVersionShowsTheTermsAgainAndAcceptAppliesTheChanges()
        {
            // German is chosen before the server changes, so the terms for the new version must
            // come in German.
            var folder = InstalledWithWifiOnlyOff("tap Deutsch");
            _server.Update("Settings", 1, "Version", "1.0.1");
            // ID + 1 is the German text, which the menu then shows in capitals as FEHLER SUCHEN.
            _server.Update("ContentBlockDetails", SearchForErrorCode + 1, "Description", "Fehler suchen");
            using (var phone = Phone.Start(folder))
            {
                Assert.Equal("== PlainTermsAndConditionsPage\n1. Label: [DE] TERMS AND CONDITIONS\n" +
                    "2. Label: [DE] Test terms: by using this app you accept that results are indicative only.\n" +
                    "3. Button: [DE] Accept\n4. Button: [DE] Decline", phone.Screen.Trim());
                Assert.Contains("3. Button: [DE] CALCULATE REFRIGERANT\n4. Button: FEHLER SUCHEN\n", phone.Send("tap [DE] Accept"));
                phone.Send("tap ☰");
                Assert.Contains("3. Label: [DE] Data version 1.0.1", phone.Send("tap [DE] About"));
            }
            // A second start finds 1.0.1 stored and equal to the server's, so it skips the terms.
            using (var phone = Phone.Start(folder))
            {
                Assert.StartsWith("== MainMenuPage", phone.Screen);
            }
        }

        [Fact]
        public void DeclineOnANewVersionOpensTheMenuWithTheOldData()
        {
            // Decline keeps the old data: the About page still says 1.0.0.
            var folder = InstalledWithWifiOnlyOff();
            _server.Update("Settings", 1, "Version", "1.0.1");
            _server.Update("ContentBlockDetails", SearchForErrorCode, "Description", "Find a fault");
            using (var phone = Phone.Start(folder))
            {
                Assert.Equal(Terms, phone.Screen.Trim());
                phone.Send("tap Decline");
                Assert.Equal(Menu, phone.Screen.Trim());
                phone.Send("tap ☰");
                Assert.Contains("3. Label: Data version 1.0.0", phone.Send("tap About"));
            }
        }

        [Fact]
        public void MenuSyncWithTheSameVersionReturnsToTheMenu()
        {
            using (var phone = _server.StartInstalled())
            {
                phone.Send("tap ☰");
                phone.Send("tap Sync data");
                // With no new version, Sync data shows no terms and ends on the menu.
                Assert.Equal(Menu, phone.Screen.Trim());
            }
        }

        [Fact]
        public void MenuSyncWithANewVersionShowsTheTermsAndAcceptSyncs()
        {
            _server.Update("Settings", 1, "Version", "1.0.1");
            _server.Update("ContentBlockDetails", SearchForErrorCode, "Description", "Find a fault");
            using (var phone = _server.StartInstalled())
            {
                phone.Send("tap ☰");
                phone.Send("tap Sync data");
                Assert.Equal(Terms, phone.Screen.Trim());
                // Accept stores the changed text, which the menu shows in capitals.
                Assert.Contains("4. Button: FIND A FAULT\n", phone.Send("tap Accept"));
                phone.Send("tap ☰");
                Assert.Contains("3. Label: Data version 1.0.1", phone.Send("tap About"));
            }
        }

        /// <summary>One bad record stops the whole batch: nothing of it is stored, not even the new version.</summary>
        [Fact]
        public void FailedSyncStoresNothingOfTheBatch()
        {
            var folder = InstalledWithWifiOnlyOff();
            _server.Update("Settings", 1, "Version", "1.0.1");
            _server.Update("ContentBlockDetails", SearchForErrorCode, "Description", "Find a fault");
            // "x" cannot become an integer, so the batch fails after the other two records were
            // read.
            _server.Update("ModelTypes", 1, "SortOrder", "x");
            using (var phone = Phone.Start(folder))
            {
                // The conversion error is shown as a toast, and the phone stays on the splash
                // page.
                Assert.Contains("TOAST Error : Could not convert string to integer: x.", phone.Send("tap Accept"));
                Assert.StartsWith("== SplashPage", phone.Screen);
            }
            // A restart asks again for the new version, and Decline shows the old menu, so neither
            // the version nor the changed text was stored.
            using (var phone = Phone.Start(folder))
            {
                Assert.Equal(Terms, phone.Screen.Trim());
                phone.Send("tap Decline");
                Assert.Equal(Menu, phone.Screen.Trim());
            }
        }

        /// <summary>The server issues a new token: the stored one is refused, and the app fetches a fresh one.</summary>
        [Fact]
        public void StaleTokenIsRenewedForTheVersionCheckAndTheSync()
        {
            var folder = InstalledWithWifiOnlyOff();
            // The token the phone stored is no longer accepted.
            _server.SetToken("test-token-2");
            _server.Update("Settings", 1, "Version", "1.0.1");
            using (var phone = Phone.Start(folder))
            {
                // The terms page shows the version check got through with a new token, and About
                // showing 1.0.1 shows the sync did too.
                Assert.Equal(Terms, phone.Screen.Trim());
                phone.Send("tap Accept");
                phone.Send("tap ☰");
                Assert.Contains("3. Label: Data version 1.0.1", phone.Send("tap About"));
            }
        }

        /// <summary>
        /// The server refuses the app's credentials: the first run's version check, and the sync
        /// after the terms were accepted, say the sync failed and stay on the splash page.
        /// </summary>
        [Fact]
        public void RefusedSyncSaysItFailed()
        {
            using (var phone = _server.StartFresh())
            {
                Assert.Equal(Terms, phone.Screen.Trim());
                // The password changes after the terms are shown, so the version check passed but
                // the sync after Accept is refused.
                _server.Edit(data => data["apiPassword"] = "changed");
                Assert.Contains("TOAST Error : The sync request failed.", phone.Send("tap Accept"));
                Assert.StartsWith("== SplashPage", phone.Screen);
            }
            // Now the first-run version check is refused too, and its toast comes before the
            // splash page.
            using (var phone = _server.StartFresh())
            {
                Assert.Contains("TOAST Error : The sync request failed.", phone.StartOutput);
                Assert.StartsWith("== SplashPage", phone.Screen);
            }
        }

        /// <summary>
        /// The data folder of an installed phone with "download data via Wi-Fi only" turned off in
        /// Settings (and any further commands run there).
        /// </summary>
        private string InstalledWithWifiOnlyOff(params string[] settingsCommands)
        {
            // Starts an installed phone, turns switch 4 off, then runs the given commands. HOME is
            // read inside the using block, while the phone runs, and the folder stays on disk for
            // the caller's Phone.Start.
            using (var phone = _server.StartInstalled())
            {
                phone.Send("tap ☰");
                phone.Send("tap Settings");
                Assert.Contains("4. Switch: off", phone.Send("toggle 4"));
                foreach (var command in settingsCommands)
                {
                    phone.Send(command);
                }
                // The device points HOME at the data folder while the phone runs.
                return Environment.GetEnvironmentVariable("HOME");
            }
        }
    }
}
