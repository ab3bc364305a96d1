/*
 * Drives an installed phone through the label scanner by sending scan commands with label text and
 * reading the screen dump each command returns. The tests cover the result page's model name and
 * buttons, the way on to error codes and refrigerant, the toast and camera pause after an
 * unreadable label, and the camera stopping when the scan page is left. Each test gets its phone
 * from OpenScanner, which starts from the fixture's installed copy and opens the scan page, and
 * disposes it with using.
 */
using System.Text.RegularExpressions;
using System.Threading;
using MiraDor.Device;
using Xunit;

namespace MiraDor.Tests
{
    /// <summary>QR label scans on an installed phone: the scan page's camera, the parse, the result page.</summary>
    public class ScanTests : IClassFixture<SyncServerFixture>
    {
        /// <summary>
        /// A full device command whose label has both markers; SPLIT25A is a model the app finds
        /// and offers a refrigerant calculation for.
        /// </summary>
        private const string Split25A = "scan SERVICE CODE:SPLIT25A SERIAL NO.:T0001";
        private readonly SyncServerFixture _server;

        public ScanTests(SyncServerFixture server)
        {
            _server = server;
        }

        [Fact]
        public void LabelScanShowsServiceCodeAndLeadsToErrorCodesAndRefrigerant()
        {
            using (var phone = OpenScanner())
            {
                var result = phone.Send(Split25A);
                // A good read vibrates before the result page is printed.
                Assert.StartsWith("VIBRATE 666\n== BarcodeScanResultPage", result);
                Assert.Contains("3. Label: SPLIT25A\n4. Label: SERVICE CODE:SPLIT25A SERIAL NO.:T0001\n"
                    + "5. Button: View error codes\n6. Button: Calculate refrigerant\n", result);

                // View error codes leads to the PCB list for the scanned model's type.
                var pcbs = phone.Send("tap View error codes");
                Assert.StartsWith("== PCBTypesPage", pcbs);
                Assert.Contains("Label: Split air conditioner", pcbs);
                Assert.Contains("Row: Error codes on the outdoor unit PCB", pcbs);

                // Back returns to the same result page, so its second button can be tried.
                phone.Send("back");
                var confirm = phone.Send("tap Calculate refrigerant");
                Assert.StartsWith("== RefrigerantModelConfirmationPage", confirm);
                Assert.Contains("Label: SPLIT25A", confirm);
            }
        }

        /// <summary>Full-width colons and a "/" suffix; a label without the markers takes the fallback parse.</summary>
        [Fact]
        public void FullWidthAndFallbackLabelsGiveTheModelName()
        {
            using (var phone = OpenScanner())
            {
                // The escaped \r reaches the device as a backslash and r. On the result, the
                // full-width colons come back as ASCII colons and the break as \n, while the model
                // name stops at the slash: VRF224C/01 gives VRF224C.
                var vrf = phone.Send("scan SERVICE CODE：VRF224C/01\\rSERIAL NO.：V0001");
                Assert.Contains("3. Label: VRF224C\n4. Label: SERVICE CODE:VRF224C/01\\nSERIAL NO.:V0001\n", vrf);
                Assert.Contains("Button: Calculate refrigerant", vrf);

                // Back from a result lands on the scan page with the camera still reading.
                Assert.StartsWith("== ScanBarcodePage", phone.Send("back"));
                // With no SERVICE CODE marker, the text after the first colon up to the break is
                // taken: MODEL:SPLIT100B gives SPLIT100B.
                var fallback = phone.Send("scan MODEL:SPLIT100B\\rSERIAL:123");
                Assert.Contains("3. Label: SPLIT100B\n4. Label: MODEL:SPLIT100B\\nSERIAL:123\n", fallback);
            }
        }

        /// <summary>
        /// OLDSPLIT is in the data but inactive. Scanned after a known model, so neither that
        /// result's calculation nor its alert handler may carry over.
        /// </summary>
        [Fact]
        public void InactiveModelShowsNotFoundAlertAndNoCalculation()
        {
            using (var phone = OpenScanner())
            {
                // A known model is scanned and left first, so anything carried over into the next
                // result page would show in the asserts below.
                phone.Send(Split25A);
                phone.Send("back");
                var result = phone.Send("scan SERVICE CODE:OLDSPLIT SERIAL NO.:X0001");
                Assert.Contains("3. Label: OLDSPLIT", result);
                Assert.DoesNotContain("Calculate refrigerant", result);

                var alert = phone.Send("tap View error codes");
                // Exactly one alert: a handler left over from the earlier result would add a
                // second.
                Assert.Single(Regex.Matches(alert, "ALERT "));
                Assert.StartsWith("ALERT : This model was not found.\n== BarcodeScanResultPage", alert);
            }
        }

        /// <summary>A failed read pauses the camera for 2.5 s: a code seen at once is dropped, later ones are read.</summary>
        [Fact]
        public void UnreadableLabelShowsErrorToastAndScanningResumesAfterThePause()
        {
            using (var phone = OpenScanner())
            {
                // An unreadable label vibrates and shows the error toast, and the screen stays on
                // the scan page.
                Assert.Equal("VIBRATE 666\nTOAST Error Error: The label could not be read. Please try again.\n== ScanBarcodePage\n",
                    phone.Send("scan no colon here"));
                // A code seen during the pause prints only the page line: no vibration and no
                // result.
                Assert.Equal("== ScanBarcodePage\n", phone.Send(Split25A));

                // The pause ends on a pool thread, which a busy machine may start late.
                Thread.Sleep(2600);
                var screen = phone.Send(Split25A);
                for (var tries = 0; tries < 20 && screen == "== ScanBarcodePage\n"; tries++)
                {
                    Thread.Sleep(250);
                    screen = phone.Send(Split25A);
                }
                Assert.StartsWith("VIBRATE 666\n== BarcodeScanResultPage", screen);
            }
        }

        [Fact]
        public void LeavingTheScanPageStopsTheCameraAndComingBackStartsANewOne()
        {
            using (var phone = OpenScanner())
            {
                Assert.StartsWith("== MainMenuPage", phone.Send("back"));
                // After leaving the page, a scan finds no camera and the menu stays.
                Assert.StartsWith("NO CAMERA RUNNING\n== MainMenuPage", phone.Send(Split25A));

                // Opening the scanner again starts a new camera that reads the label.
                phone.Send("tap SCAN LABEL");
                Assert.Contains("3. Label: SPLIT25A", phone.Send(Split25A));
            }
        }

        /// <summary>
        /// If the screen is not the bare scan page, the phone is disposed first so it does not
        /// outlive the test, and the Assert.Equal then fails with the real screen in its message.
        /// </summary>
        private Phone OpenScanner()
        {
            var phone = _server.StartInstalled();
            var screen = phone.Send("tap SCAN LABEL");
            if (screen != "== ScanBarcodePage\n")
            {
                phone.Dispose();
                Assert.Equal("== ScanBarcodePage\n", screen);
            }
            return phone;
        }
    }
}
