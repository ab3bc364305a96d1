/*
 * Drives the refrigerant calculator screen by screen through a Phone started against the shared
 * SyncServerFixture, and checks the labels on each result page against figures worked from the
 * charge rows. Every step goes through Drive, which fails the test on any CANNOT, TOAST or CRASH
 * line and strips element numbers, so expected texts carry no numbers. SplitResult and VrfResult
 * build the block of labels a result page must contain, in order. Tests that change the server
 * data call Edit before StartFresh, so the phone's first sync sees the change, and write the
 * returned seed text back to DataFile in a finally block.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using MiraDor.Device;
using Xunit;

namespace MiraDor.Tests
{
    /// <summary>
    /// The refrigerant calculator driven through the phone with the seed data; the expected figures
    /// are worked by hand from the seed's charge rows and the view models' formulas.
    /// </summary>
    public class CalculatorTests : IClassFixture<SyncServerFixture>
    {
        /// <summary>
        /// Both notes keep their "Label: " prefix so each matches a whole screen line once Drive
        /// has removed the element numbers.
        /// </summary>
        private const string DifferentSizesNote = "Label: Non-standard pipe size: the maximum length may differ.";
        private const string IndoorUnitsNote = "Label: Check the indoor unit combination in the installation manual.";
        private readonly SyncServerFixture _server;

        public CalculatorTests(SyncServerFixture server)
        {
            // Every test in the class shares one fixture instance (IClassFixture), so a test that
            // edits the server data must undo the edit before it ends.
            _server = server;
        }

        [Fact]
        public void SplitGivesTheWorkedFiguresAndRefusesBadLengths()
        {
            using (var phone = _server.StartInstalled())
            {
                var screen = Drive(phone, "tap Calculate refrigerant", "tap Split air conditioner");
                Assert.Contains("Label: Pick the outdoor unit. Only the liquid pipe is counted.", screen);

                screen = Drive(phone, "tap Continue", "type 4 25");
                // Typing 25 into element 4 filters the model list: SPLIT25A stays and SPLIT100B
                // drops out.
                Assert.Contains("Row: SPLIT25A", screen);
                Assert.DoesNotContain("SPLIT100B", screen);

                screen = Drive(phone, "tap SPLIT25A");
                Assert.Contains("Label: SPLIT25A\nButton: Confirm", screen);
                // SPLIT25A's confirmation page shows only its name and Confirm, with no pickers,
                // so there is no system type or pipe size to choose.
                Assert.DoesNotContain("Picker", screen);

                screen = Drive(phone, "tap Confirm");
                Assert.Contains("Label: Total pipe length\nLabel: Liquid pipe 6.35 mm (1/4\")", screen);
                Assert.DoesNotContain("branch", screen);

                // 26 m is one metre over the 25 m maximum, so Next keeps the input page and shows
                // the limit message instead of a result.
                screen = Drive(phone, "type 7 26", "tap Next");
                Assert.StartsWith("== RefrigerantSplitInputPage", screen);
                Assert.Contains("Label: The length must not exceed 25 m.", screen);

                Assert.Contains("Label: Please enter a number.", Drive(phone, "type 7 abc"));

                // A 2 m pipe still reaches the result page, with a negative additional and total
                // charge, and the result also carries the 3 m minimum warning.
                screen = Drive(phone, "type 7 2", "tap Next");
                Assert.Contains(SplitResult("2.00", "25", "0.95", "-1.00", "-0.05", "-0.03"), screen);
                Assert.Contains("Label: The liquid pipe must be at least 3 m long.", screen);

                screen = Drive(phone, "back", "type 7 20", "tap Next");
                // In every split result the CO2 figure matches the total charge × 0.675, rounded
                // to two places: 1.05 × 0.675 = 0.70875 → 0.71, and -0.05 × 0.675 = -0.03375 →
                // -0.03.
                Assert.Contains(SplitResult("20.00", "25", "0.95", "0.10", "1.05", "0.71"), screen);
                Assert.DoesNotContain("at least 3 m", screen);
                Assert.DoesNotContain(DifferentSizesNote, screen);
            }
        }

        /// <summary>Also shows the confirmation page's pickers work: their handlers only act for a
        /// PickerWithPlaceholderColor, and each has its title. A main length alone does not pass an
        /// empty branch field.</summary>
        [Fact]
        public void TwinSystemWithBranchPipeAddsTheBranchCharge()
        {
            using (var phone = _server.StartInstalled())
            {
                // Index 1 on the system type picker is Twin; the pipe size picker, and after it
                // Choose, appear only once the earlier choice is made.
                Assert.Contains("Picker \"Select system type\": Single | Twin", Drive(phone, OpenSplit("SPLIT100B")));
                var screen = Drive(phone, "pick 5 1");
                Assert.Contains("Picker \"Select pipe size\": 9.52 mm (3/8\") | 12.7 mm (1/2\")", screen);
                Assert.DoesNotContain("Button: Choose", screen);

                screen = Drive(phone, "pick 6 0", "tap Choose");
                Assert.Contains("Label: Total main pipe length\nLabel: Liquid pipe 9.52 mm (3/8\")", screen);
                Assert.Contains("Label: Total branch pipe length\nLabel: Liquid pipe 6.35 mm (1/4\")", screen);

                // With the branch field left empty, a 35 m main length on its own is refused with
                // the general pipe length message.
                screen = Drive(phone, "type 7 35", "tap Next");
                Assert.StartsWith("== RefrigerantSplitInputPage", screen);
                Assert.Contains("Label: Please enter the pipe length.", screen);

                // 35 m main plus 5 m branch gives the 40 m total; with a 9.52 mm main and a 6.35
                // mm branch, the result shows the different-sizes note.
                screen = Drive(phone, "type 11 5", "tap Next");
                Assert.Contains(SplitResult("40.00", "50", "2.90", "0.38", "3.28", "2.21"), screen);
                Assert.Contains(DifferentSizesNote, screen);
            }
        }

        /// <summary>A main size with two rows (two branch sizes) lists the branch sizes to choose
        /// from; the server gets a second 9.52 Twin row for SPLIT100B before the first sync.</summary>
        [Fact]
        public void TwinMainSizeWithTwoBranchSizesOffersTheBranchChoice()
        {
            // Edit returns the seed text from before the change, and the finally block writes it
            // back. The added row gives SPLIT100B's Twin system a second branch size at the 9.52
            // mm main size, with 54 g/m on both pipes and a 30 m factory length.
            var seed = _server.Edit(data => data["records"]["ModelPipeCharges"].AsArray().Add(JsonNode.Parse("{\"ID\": 5, \"ModelID\": 2, " +
                "\"SystemTypeID\": 2, \"MainPipeSizeID\": 2, \"BranchPipeSizeID\": 2, \"AdditionalChargeBranchPipePerMetre\": 54, " +
                "\"FactoryChargeKg\": 2.9, \"FactoryChargePipeLength\": 30, \"MaxPipeLength\": 50, " +
                "\"AdditionalChargeMainPipePerMetre\": 54, \"IsActive\": true}")));
            try
            {
                using (var phone = _server.StartFresh())
                {
                    // A fresh phone needs the Accept tap first; ToArray turns the joined sequence
                    // into the params array that Drive takes.
                    var screen = Drive(phone, new[] { "tap Accept" }.Concat(OpenSplit("SPLIT100B")).Concat(new[] { "pick 5 1", "pick 6 0" }).ToArray());
                    Assert.Contains("Picker \"Select branch pipe size\": 6.35 mm (1/4\") | 9.52 mm (3/8\")", screen);
                    Assert.DoesNotContain("Button: Choose", screen);

                    screen = Drive(phone, "pick 7 1", "tap Choose");
                    Assert.Contains("Label: Total branch pipe length\nLabel: Liquid pipe 9.52 mm (3/8\")", screen);

                    screen = Drive(phone, "type 7 35", "type 11 5", "tap Next");
                    // With the added row, the 35 m main is 5 m past its 30 m factory length and
                    // the branch is 5 m, so 10 m × 54 g = 0.54 kg; 2.90 + 0.54 = 3.44 kg, and 3.44
                    // × 0.675 = 2.322 → 2.32.
                    Assert.Contains(SplitResult("40.00", "50", "2.90", "0.54", "3.44", "2.32"), screen);
                }
            }
            finally
            {
                // Restores the seed even when an assertion fails, because the data file is shared
                // with the other tests in the class.
                File.WriteAllText(_server.DataFile, seed);
            }
        }

        /// <summary>
        /// Charge rows beyond the seed, changed on the server before the first sync: SPLIT25A gets a
        /// second Single row and its first row loses the factory length (Confirm goes on with the
        /// first row, which charges the whole length: 20 m at 20 g/m); SPLIT100B's Twin rows share
        /// the 9.52 main size (only the branch size is asked for); and the main plus branch message
        /// is missing (an over-long pair is refused without it).
        /// </summary>
        [Fact]
        public void ConfirmationAndInputCopeWithChargeRowsBeyondTheSeed()
        {
            var seed = _server.Edit(data =>
            {
                var charges = data["records"]["ModelPipeCharges"].AsArray();
                // Setting this to null removes the first row's factory pipe length, so the whole
                // entered length is charged.
                charges[0]["FactoryChargePipeLength"] = null;
                // Pointing the row at index 3 to size 2 for both main and branch makes both
                // SPLIT100B Twin rows share the 9.52 mm main size.
                charges[3]["MainPipeSizeID"] = 2;
                charges[3]["BranchPipeSizeID"] = 2;
                charges.Add(JsonNode.Parse("{\"ID\": 6, \"ModelID\": 1, \"SystemTypeID\": 1, \"MainPipeSizeID\": 2, " +
                    "\"BranchPipeSizeID\": null, \"AdditionalChargeBranchPipePerMetre\": null, \"FactoryChargeKg\": 1.5, " +
                    "\"FactoryChargePipeLength\": 15, \"MaxPipeLength\": 30, \"AdditionalChargeMainPipePerMetre\": 40, \"IsActive\": true}"));
                var blocks = data["records"]["ContentBlocks"].AsArray();
                // Removing this content block drops the message for main plus branch; the test
                // checks that an over-long pair is still refused without it.
                blocks.Remove(blocks.First(b => (string)b["Code"] == "RefrigerantSplitInputPage-ErrorMessageBranchPipe"));
            });
            try
            {
                using (var phone = _server.StartFresh())
                {
                    var screen = Drive(phone, new[] { "tap Accept" }.Concat(OpenSplit("SPLIT25A")).ToArray());
                    Assert.Contains("Label: Total pipe length\nLabel: Liquid pipe 6.35 mm (1/4\")", screen);
                    // 20 m × 20 g/m = 0.40 kg, with no factory length to subtract; 0.95 + 0.40 =
                    // 1.35 kg, and 1.35 × 0.675 = 0.91125 → 0.91.
                    Assert.Contains(SplitResult("20.00", "25", "0.95", "0.40", "1.35", "0.91"), Drive(phone, "type 7 20", "tap Next"));

                    screen = Drive(phone, new[] { "tap Home" }.Concat(OpenSplit("SPLIT100B")).Concat(new[] { "pick 5 1" }).ToArray());
                    Assert.Contains("Picker \"Select branch pipe size\": 6.35 mm (1/4\") | 9.52 mm (3/8\")", screen);
                    // Because both Twin rows share one main size, no main size picker is shown,
                    // only the branch size picker.
                    Assert.DoesNotContain("Select pipe size", screen);
                    Assert.DoesNotContain("Button: Choose", screen);

                    screen = Drive(phone, "pick 6 1", "tap Choose");
                    Assert.Contains("Label: Total main pipe length\nLabel: Liquid pipe 9.52 mm (3/8\")", screen);
                    Assert.Contains("Label: Total branch pipe length\nLabel: Liquid pipe 9.52 mm (3/8\")", screen);

                    // 45 + 10 = 55 m is over the 50 m maximum, so the input page stays even though
                    // its message is missing.
                    Assert.StartsWith("== RefrigerantSplitInputPage", Drive(phone, "type 7 45", "type 11 10", "tap Next"));
                    Assert.Contains(SplitResult("40.00", "50", "2.90", "0.66", "3.56", "2.40"), Drive(phone, "type 7 35", "type 11 5", "tap Next"));
                }
            }
            finally
            {
                File.WriteAllText(_server.DataFile, seed);
            }
        }

        [Fact]
        public void VrfCountsIndoorUnitsAndPipeLengths()
        {
            using (var phone = _server.StartInstalled())
            {
                var screen = Drive(phone, OpenVrf("VRF224C"));
                // The capacity sizes are taken in screen order, so this also checks the order they
                // are listed in.
                Assert.Equal(new[] { "22", "28", "36", "45", "56", "71", "90" },
                    Regex.Matches(screen, @"Row: Size (\d+) \| Qty").Select(m => m.Groups[1].Value));

                Assert.Contains("Label: Enter at least one indoor unit.", Drive(phone, "tap Next"));
                // Eleven units in this field are refused for VRF224C; the next step enters 4 in
                // the same field before going on.
                Assert.Contains("Label: Too many indoor units for this model.", Drive(phone, "type 15 11"));

                screen = Drive(phone, "type 15 4", "type 9 2", "tap Next");
                // After Next, each of the four liquid pipe sizes gets an empty length entry,
                // listed in ascending order.
                Assert.Contains("Row: 6.35 mm (1/4\") | m\nEntry \"\": \nRow: 9.52 mm (3/8\") | m\nEntry \"\": \n" +
                    "Row: 12.7 mm (1/2\") | m\nEntry \"\": \nRow: 15.88 mm (5/8\") | m", screen);

                screen = Drive(phone, "type 6 10", "type 8 30", "type 12 20", "tap Calculate");
                // Total minus additional gives VRF224C's factory charge: 18.16 − 6.66 = 11.50 kg.
                // The CO2 figures of both VRF models match the total × 2.088, for example 18.16 ×
                // 2.088 = 37.918 → 37.92.
                Assert.Contains(VrfResult("6.66", "18.16", "37.92") + "\n" + IndoorUnitsNote + "\nButton: New calculation", screen);
                Assert.DoesNotContain("pipe length (m)", screen);

                // After back, two of the lengths are retyped to 50 m and 100 m. The 20.32 kg
                // additional charge exceeds the 20 kg maximum, so the over-limit label shows
                // alongside the figures.
                screen = Drive(phone, "back", "type 8 50", "type 12 100", "tap Calculate");
                Assert.Contains(VrfResult("20.32", "31.82", "66.44"), screen);
                Assert.Contains("Label: The additional charge exceeds the maximum of 20 kg.", screen);

                Drive(phone, "tap Home");
                screen = Drive(phone, OpenVrf("VRF140D").Concat(new[] { "type 13 3", "tap Next", "type 6 15", "type 8 20", "tap Calculate" }).ToArray());
                // For VRF140D, 7.41 − 2.41 = 5.00 kg is the factory charge, and unlike the VRF224C
                // run, no indoor-units note follows the figures.
                Assert.Contains(VrfResult("2.41", "7.41", "15.47") + "\nButton: New calculation", screen);
            }
        }

        [Fact]
        public void NewCalculationLeavesTheCalculatorPages()
        {
            using (var phone = _server.StartInstalled())
            {
                Drive(phone, OpenSplit("SPLIT25A"));
                var screen = Drive(phone, "type 7 20", "tap Next", "tap New calculation");
                // A split result's New calculation lands on the help page with Continue, whereas
                // the VRF run below lands on the main menu.
                Assert.StartsWith("== RefrigerantHelpPage", screen);
                Assert.Contains("Button: Continue", screen);

                screen = Drive(phone, "back", "tap VRF system", "tap VRF140D", "tap Confirm", "type 13 3", "tap Next",
                    "type 6 15", "tap Calculate", "tap New calculation");
                Assert.StartsWith("== MainMenuPage", screen);
            }
        }

        [Fact]
        public void EmailOfTheResultIsCheckedSentAndConfirmed()
        {
            using (var phone = _server.StartInstalled())
            {
                Drive(phone, OpenSplit("SPLIT25A"));
                Assert.Contains("Button: Send by e-mail", Drive(phone, "type 7 20", "tap Next"));

                // The popup opens with an empty entry that shows its placeholder text.
                Assert.Equal("== SendEmailPopup (popup)\nLabel: E-mail\nEntry \"name@example.com\": \nButton: Cancel\nButton: Send",
                    Drive(phone, "tap Send by e-mail").Trim());
                Assert.Contains("Label: Please enter an e-mail address.", Drive(phone, "tap Send"));
                Assert.Contains("Label: The e-mail address is not valid.", Drive(phone, "type 2 engineer.example.com", "tap Send"));

                Assert.Equal("== EmailResultPopup (popup)\nLabel: The e-mail has been sent.\nButton: OK",
                    Drive(phone, "type 2 Split+Eng@Example.com", "tap Send").Trim());
                // The mail payload keeps the typed case of the address. It sends the pipe length
                // as typed ("20", not "20.00"), sends the weight unrounded (1.05 × 0.675 =
                // 0.70875) and carries showInfo as "False".
                Assert.Contains("\"email\":\"Split+Eng@Example.com\",\"pipeLength\":\"20\",\"maxPipeLength\":\"25\"," +
                    "\"additionalCharge\":\"0.10\",\"factoryCharge\":\"0.95\",\"totalCharge\":\"1.05\",\"totalWeight\":\"0.70875\"," +
                    "\"showInfo\":\"False\",\"modelName\":\"SPLIT25A\",\"modelType\":\"Split\"", _server.Mails);

                Assert.StartsWith("== RefrigerantCalculationPage", Drive(phone, "tap OK"));
            }
        }

        /// <summary>Refused by the server, or the server not reached: both say so and keep the address.</summary>
        [Fact]
        public void RefusedEmailSaysSoAndKeepsTheAddressForARetry()
        {
            using (var phone = _server.StartInstalled())
            {
                Drive(phone, OpenVrf("VRF140D").Concat(new[] { "type 13 3", "tap Next", "type 6 15", "type 8 20", "tap Calculate" }).ToArray());
                Drive(phone, "tap Send by e-mail", "type 2 vrf@example.com");
                // SetToken returns the previous token, which the finally block puts back; with the
                // "revoked" token the send fails.
                var token = _server.SetToken("revoked");
                try
                {
                    Assert.Contains("Label: Sending failed, please try again.", Drive(phone, "tap Send"));
                    // After OK the popup comes back with the typed address still in its entry.
                    Assert.Contains("Entry \"name@example.com\": vrf@example.com", Drive(phone, "tap OK"));
                }
                finally
                {
                    _server.SetToken(token);
                }

                var url = Environment.GetEnvironmentVariable("MIRADOR_API_URL");
                // Points the API at a port taken from FreePort, so no server answers and the send
                // fails; the variable is restored afterwards.
                Environment.SetEnvironmentVariable("MIRADOR_API_URL", $"http://127.0.0.1:{SyncServerFixture.FreePort()}/api/");
                try
                {
                    Assert.Contains("Label: Sending failed, please try again.", Drive(phone, "tap Send"));
                    Drive(phone, "tap OK");
                }
                finally
                {
                    Environment.SetEnvironmentVariable("MIRADOR_API_URL", url);
                }
                // With the token and URL restored, the same entry sends. A VRF payload has empty
                // pipe length fields and a lower-case "false" for showInfo.
                Assert.Contains("Label: The e-mail has been sent.", Drive(phone, "tap Send"));
                Assert.Contains("\"email\":\"vrf@example.com\",\"pipeLength\":\"\",\"maxPipeLength\":\"\",\"additionalCharge\":\"2.41",
                    _server.Mails);
                Assert.Contains("\"showInfo\":\"false\",\"modelName\":\"VRF140D\",\"modelType\":\"VRF\"", _server.Mails);
            }
        }

        [Fact]
        public void SplitChargesNothingUpToTheFactoryLengthAndLimitsMainPlusBranch()
        {
            using (var phone = _server.StartInstalled())
            {
                Drive(phone, OpenSplit("SPLIT100B"));
                var screen = Drive(phone, "pick 5 0", "tap Choose", "type 7 20", "tap Next");
                // For Single on SPLIT100B, 20 m adds no charge, so the total equals the 2.90 kg
                // factory charge, and 2.90 × 0.675 = 1.9575 → 1.96.
                Assert.Contains(SplitResult("20.00", "50", "2.90", "0.00", "2.90", "1.96"), screen);
                Assert.DoesNotContain(DifferentSizesNote, screen);

                // Two backs return to the confirmation page so Twin at 9.52 mm can be picked; 45 +
                // 10 = 55 m exceeds the 50 m limit for main plus branch.
                screen = Drive(phone, "back", "back", "pick 5 1", "pick 6 0", "tap Choose", "type 7 45", "type 11 10", "tap Next");
                Assert.StartsWith("== RefrigerantSplitInputPage", screen);
                Assert.Contains("Label: Main plus branch length must not exceed 50 m.", screen);
            }
        }

        [Fact]
        public void VrfRefusesBadCountsAndLengthsAndIgnoresCapacityBelowTheOutdoorUnit()
        {
            using (var phone = _server.StartInstalled())
            {
                Drive(phone, OpenVrf("VRF224C"));
                // A fractional count gets its own message, separate from the plain number check
                // used for lengths.
                Assert.Contains("Label: Whole numbers only.", Drive(phone, "type 9 2.5"));
                Assert.Contains("Label: Enter at least one pipe length.", Drive(phone, "type 9 2", "tap Next", "tap Calculate"));
                Assert.Contains("Label: Please enter a number.", Drive(phone, "type 8 x"));

                var screen = Drive(phone, "type 8 30", "tap Calculate");
                // Only 30 m is entered, and 13.62 − 2.12 = 11.50 kg is again VRF224C's factory
                // charge; at 2.12 kg no over-limit label appears.
                Assert.Contains(VrfResult("2.12", "13.62", "28.44"), screen);
                Assert.DoesNotContain("exceeds", screen);
            }
        }

        /// <summary>
        /// Split navigation passes the help page through Continue, while VRF goes straight to the
        /// model list. Returning arrays lets a test add more commands with Concat.
        /// </summary>
        private static string[] OpenSplit(string model)
        {
            return new[] { "tap Calculate refrigerant", "tap Split air conditioner", "tap Continue", "tap " + model, "tap Confirm" };
        }

        private static string[] OpenVrf(string model)
        {
            return new[] { "tap Calculate refrigerant", "tap VRF system", "tap " + model, "tap Confirm" };
        }

        /// <summary>Sends the commands, each of which must apply and raise no toast; returns the last
        /// screen without its element numbers.</summary>
        private static string Drive(Phone phone, params string[] commands)
        {
            // With no commands, Drive returns the empty string.
            var output = "";
            foreach (var command in commands)
            {
                output = phone.Send(command);
                // Multiline makes ^ match at each line, so a failure marker anywhere on the screen
                // fails the test, with the command and the screen as the message.
                Assert.False(Regex.IsMatch(output, "^(CANNOT|TOAST|CRASH)", RegexOptions.Multiline), command + "\n" + output);
            }
            // Removes the indented "N. " from the start of each line, so expected texts need no
            // element numbers.
            return Regex.Replace(output, @"^ *\d+\. ", "", RegexOptions.Multiline);
        }

        /// <summary>
        /// The labels are joined in page order with line breaks, so a Contains check also proves
        /// the figures appear together and in this order.
        /// </summary>
        private static string SplitResult(string pipe, string max, string factory, string additional, string total, string weight)
        {
            return Labels("Total pipe length (m)", pipe, "Max. pipe length (m)", max, "Factory charge (kg)", factory,
                "Additional charge (kg)", additional, "Total charge (kg)", total, "CO2 equivalent (t)", weight);
        }

        private static string VrfResult(string additional, string total, string weight)
        {
            return Labels("Additional charge (kg)", additional, "Total charge (kg)", total, "CO2 equivalent (t)", weight);
        }

        private static string Labels(params string[] texts)
        {
            return string.Join("\n", texts.Select(t => "Label: " + t));
        }
    }
}
