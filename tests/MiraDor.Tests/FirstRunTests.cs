using Xunit;

namespace MiraDor.Tests
{
    public class FirstRunTests : IClassFixture<SyncServerFixture>
    {
        private readonly SyncServerFixture _server;

        public FirstRunTests(SyncServerFixture server)
        {
            _server = server;
        }

        [Fact]
        public void FirstRunShowsServerTermsAndAcceptSyncsIntoMainMenu()
        {
            using (var phone = _server.StartFresh())
            {
                Assert.Equal(string.Join("\n", "== PlainTermsAndConditionsPage",
                    "1. Label: TERMS AND CONDITIONS",
                    "2. Label: Test terms: by using this app you accept that results are indicative only.",
                    "3. Button: Accept",
                    "4. Button: Decline"), phone.Screen.Trim());

                var menu = phone.Send("tap Accept");
                Assert.Contains("== MainMenuPage", menu);
                Assert.Contains("Button: SEARCH FOR ERROR CODE", menu);
                Assert.Contains("Button: Scan", menu);
            }
        }
    }
}
