using System.IO;
using System.Linq;
using Xunit;

namespace MiraDor.Tests
{
    /// <summary>Finding a fault by its LED pattern and by its code, on an installed phone.</summary>
    public class FaultCodeTests : IClassFixture<SyncServerFixture>
    {
        private readonly SyncServerFixture _server;

        public FaultCodeTests(SyncServerFixture server)
        {
            _server = server;
        }

        /// <summary>
        /// Split → Indoor → Red &amp; Green: each picker is filled from the previous choice and
        /// starts on its prompt; Blinking/On gives E1, Blinking/Off the two rows E7 and E8; Clear
        /// reloads the LED type picker and drops the status pickers and Find, and so does another
        /// LED type.
        /// </summary>
        [Fact]
        public void LedPatternLeadsToItsFaultDescriptions()
        {
            using (var phone = _server.StartInstalled())
            {
                Assert.Contains("3. Row: Split air conditioner\n4. Row: VRF system\n5. Button: Back", phone.Send("tap SEARCH FOR ERROR CODE"));
                Assert.Contains("4. Row: Enter error code manually\n5. Row: Error codes on the indoor unit PCB\n"
                    + "6. Row: Error codes on the outdoor unit PCB\n7. Button: Back", phone.Send("tap Split air conditioner"));
                Assert.Contains("4. Picker \"\": Select LED colours | Red & Green | Yellow & Green\n5. Button: Clear", phone.Send("tap 5"));
                Assert.Contains("5. Label: Select Red LED status\n6. Picker \"\": [Select Red LED status] | Blinking | Flashes 2 times\n7. Button: Clear",
                    phone.Send("pick 4 1"));
                Assert.Contains("7. Label: Select Green LED status\n8. Picker \"\": [Select Green LED status] | Off | On\n9. Button: Clear",
                    phone.Send("pick 6 1"));
                Assert.Contains("8. Picker \"\": Select Green LED status | Off | [On]\n9. Button: Find", phone.Send("pick 8 2"));
                Assert.Contains("3. Row: Error code : E1 | Description of fault | Indoor heat exchanger sensor error"
                    + "\\n•Check the sensor connector\\n•Replace the sensor\n4. Button: Back", phone.Send("tap Find"));

                phone.Send("back");
                phone.Send("pick 8 1");
                Assert.Contains("3. Row: Error code : E7 | Description of fault | Indoor return air sensor error\n"
                    + "4. Row: Error code : E8 | Description of fault | Heating overload\n5. Button: Back", phone.Send("tap Find"));

                phone.Send("back");
                var cleared = phone.Send("tap Clear");
                Assert.Contains("4. Picker \"\": Select LED colours | Red & Green | Yellow & Green\n", cleared);
                Assert.DoesNotContain("Select Red LED status", cleared);
                Assert.DoesNotContain("Find", cleared);
                Assert.Contains("6. Picker \"\": [Select Yellow LED status] | Blinking | Flashes 2 times", phone.Send("pick 4 2"));

                phone.Send("pick 6 1");
                Assert.Contains("Button: Find", phone.Send("pick 8 2"));
                Assert.DoesNotContain("Find", phone.Send("pick 4 1"));
            }
        }

        /// <summary>
        /// Changing the primary status after a full choice refills the secondary picker on its
        /// prompt and hides Find, so Find cannot search with the earlier pair; the new pair is found.
        /// Going back to the primary prompt hides Find too.
        /// </summary>
        [Fact]
        public void ChangingThePrimaryStatusAsksForTheSecondaryAgain()
        {
            using (var phone = _server.StartInstalled())
            {
                phone.Send("tap SEARCH FOR ERROR CODE");
                phone.Send("tap Split air conditioner");
                phone.Send("tap Error codes on the indoor unit PCB");
                phone.Send("pick 4 1");
                phone.Send("pick 6 1");
                phone.Send("pick 8 2");

                var changed = phone.Send("pick 6 2");
                Assert.Contains("6. Picker \"\": Select Red LED status | Blinking | [Flashes 2 times]\n"
                    + "7. Label: Select Green LED status\n8. Picker \"\": [Select Green LED status] | Off | On\n9. Button: Clear", changed);
                Assert.DoesNotContain("Find", changed);

                phone.Send("pick 8 1");
                Assert.Contains("3. Row: Error code : E6 | Description of fault | Indoor fan motor error\n4. Button: Back", phone.Send("tap Find"));

                phone.Send("back");
                Assert.DoesNotContain("Find", phone.Send("pick 6 0"));
            }
        }

        /// <summary>
        /// A circuit board with one LED type: its picker stays hidden and the primary statuses are
        /// there at once (the server's data loses the VRF board's second LED type before the first
        /// sync); Blinking/On gives E10.
        /// </summary>
        [Fact]
        public void SingleLedTypeOffersItsStatusesAtOnce()
        {
            var seed = _server.Edit(data =>
            {
                var ledTypes = data["records"]["ModelTypeLEDTypes"].AsArray();
                ledTypes.Remove(ledTypes.First(r => (int)r["ID"] == 6));
            });
            try
            {
                using (var phone = _server.StartFresh())
                {
                    phone.Send("tap Accept");
                    phone.Send("tap SEARCH FOR ERROR CODE");
                    phone.Send("tap VRF system");
                    var screen = phone.Send("tap Error codes on the outdoor unit PCB");
                    Assert.Contains("4. Label: Select Red LED status\n5. Picker \"\": [Select Red LED status] | Blinking\n6. Button: Clear", screen);

                    phone.Send("pick 5 1");
                    phone.Send("pick 7 1");
                    Assert.Contains("3. Row: Error code : E10 | Description of fault", phone.Send("tap Find"));
                }
            }
            finally
            {
                File.WriteAllText(_server.DataFile, seed);
            }
        }

        /// <summary>The manual-entry row is offered only for a model type that shows error codes (VRF does not).</summary>
        [Fact]
        public void VrfPcbListHasNoManualEntryRow()
        {
            using (var phone = _server.StartInstalled())
            {
                phone.Send("tap SEARCH FOR ERROR CODE");
                Assert.Contains("2. Label: VRF system\n3. Button: ☰\n4. Row: Error codes on the outdoor unit PCB\n5. Button: Back",
                    phone.Send("tap VRF system"));
            }
        }

        /// <summary>
        /// The code list filters as you type, ignoring case and spaces; no match shows the
        /// not-found text instead of the instruction, a match brings the instruction back; a
        /// tapped code opens its description.
        /// </summary>
        [Fact]
        public void TypedCodeFiltersTheListAndOpensItsDescription()
        {
            using (var phone = _server.StartInstalled())
            {
                phone.Send("tap SEARCH FOR ERROR CODE");
                phone.Send("tap Split air conditioner");
                Assert.Contains("2. Label: Split air conditioner : Error codes\n3. Button: ☰\n4. Entry \"e.g. E1\": \n"
                    + "5. Label: Type the code shown on the display\n6. Row: E1\n7. Row: E5\n8. Row: E6\n9. Row: E7\n10. Row: E8\n11. Row: E40\n12. Button: Back",
                    phone.Send("tap Enter error code manually"));
                Assert.Contains("5. Label: Type the code shown on the display\n6. Row: E40\n7. Button: Back", phone.Send("type 4 e 4"));
                Assert.Contains("4. Entry \"e.g. E1\": x\n5. Label: No matching error code\n6. Button: Back", phone.Send("type 4 x"));
                Assert.Contains("5. Label: Type the code shown on the display\n6. Row: E5\n7. Button: Back", phone.Send("type 4 E5"));
                Assert.Contains("3. Row: Error code : E5 | Description of fault | Communication error between indoor and outdoor unit\n4. Button: Back", phone.Send("tap 6"));
            }
        }
    }
}
