using Xunit;

namespace MiraDor.Tests
{
    /// <summary>The menu panel, the footer, and the Settings, About, Terms and Contact pages.</summary>
    public class MenuPagesTests : IClassFixture<SyncServerFixture>
    {
        private readonly SyncServerFixture _server;

        public MenuPagesTests(SyncServerFixture server)
        {
            _server = server;
        }

        /// <summary>
        /// The language list marks the stored language; choosing Deutsch moves the mark, and the
        /// main menu, lists and descriptions shown afterwards are German; the next visit shows
        /// the stored choice and the Wi-Fi-only switch as toggled.
        /// </summary>
        [Fact]
        public void SettingsStoreLanguageAndWifiOnly()
        {
            using (var phone = _server.StartInstalled())
            {
                phone.Send("tap ☰");
                var settings = phone.Send("tap Settings");
                Assert.Contains("3. Label: Download data over Wi-Fi only\n4. Switch: on\n5. Label: Language\n6. Row: English | ✓\n7. Row: Deutsch\n", settings);
                Assert.Contains("6. Row: English\n7. Row: Deutsch | ✓\n", phone.Send("tap Deutsch"));
                Assert.Contains("4. Switch: off", phone.Send("toggle 4"));

                Assert.Contains("1. Label: [DE] HOME\n2. Button: ☰\n3. Button: [DE] CALCULATE REFRIGERANT\n4. Button: [DE] SEARCH FOR ERROR CODE\n"
                    + "5. Button: [DE] SCAN LABEL\n6. Button: [DE] Home\n7. Button: [DE] Scan", phone.Send("tap Home"));
                Assert.Contains("3. Row: Split-Klimageraet\n4. Row: VRF-System\n5. Button: [DE] Back", phone.Send("tap 4"));
                Assert.Contains("4. Row: [DE] Enter error code manually\n5. Row: [DE] Error codes on the innengeraet PCB\n", phone.Send("tap 3"));
                phone.Send("tap 4");
                Assert.Contains("3. Row: [DE] Error code : E40 | [DE] Description of fault | [DE] High pressure error", phone.Send("tap E40"));

                phone.Send("tap [DE] Home");
                phone.Send("tap ☰");
                var again = phone.Send("tap [DE] Settings");
                Assert.Contains("4. Switch: off\n5. Label: [DE] Language\n6. Row: English\n7. Row: Deutsch | ✓\n", again);
            }
        }

        /// <summary>About shows the stored data version, Terms its header and text, Contact opens the supplier page.</summary>
        [Fact]
        public void AboutTermsAndContact()
        {
            using (var phone = _server.StartInstalled())
            {
                phone.Send("tap ☰");
                Assert.Contains("1. Label: ABOUT\n2. Button: ☰\n3. Label: Data version 1.0.0\n4. Button: Back", phone.Send("tap About"));
                phone.Send("tap ☰");
                Assert.Contains("1. Label: TERMS AND CONDITIONS\n2. Button: ☰\n"
                    + "3. Label: Test terms: by using this app you accept that results are indicative only.\n4. Button: Back",
                    phone.Send("tap Terms and conditions"));
                phone.Send("tap ☰");
                Assert.Contains("OPEN http://www.aircon-supplier.example/suppliers-contacts/where-to-find-our-products\n== TermsAndConditionsPage",
                    phone.Send("tap Contact us"));
            }
        }

        /// <summary>
        /// The panel opens and closes, with About on the main menu only; hardware back is
        /// swallowed on the main menu; Home from four pages deep returns to the main menu, Back pops one
        /// page, Scan opens the scanner.
        /// </summary>
        [Fact]
        public void MenuPanelAndFooter()
        {
            using (var phone = _server.StartInstalled())
            {
                var open = phone.Send("tap ☰");
                Assert.Contains("2. Button: ☰\n3. Button: About\n4. Button: Settings\n5. Button: Terms and conditions\n6. Button: Contact us\n"
                    + "7. Button: Sync data\n8. Button: CALCULATE REFRIGERANT", open);
                Assert.Equal(open, phone.Send("back")); // the same page, not a new one (which would close the panel)
                Assert.False(phone.Ended);
                Assert.Contains("2. Button: ☰\n3. Button: CALCULATE REFRIGERANT", phone.Send("tap ☰"));

                phone.Send("tap SEARCH FOR ERROR CODE");
                Assert.Contains("2. Button: ☰\n3. Button: Settings\n4. Button: Terms and conditions\n5. Button: Contact us\n6. Button: Sync data\n"
                    + "7. Row: Split air conditioner", phone.Send("tap ☰"));
                phone.Send("tap Split air conditioner");
                phone.Send("tap Enter error code manually");
                phone.Send("tap E1");
                Assert.StartsWith("== MainMenuPage", phone.Send("tap Home"));

                Assert.StartsWith("== ModelTypesPage", phone.Send("tap SEARCH FOR ERROR CODE"));
                Assert.StartsWith("== MainMenuPage", phone.Send("tap Back"));
                Assert.StartsWith("== ScanBarcodePage", phone.Send("tap Scan"));
            }
        }
    }
}
