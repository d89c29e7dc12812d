/*
 * Drives the fixture's AppWire, shared by all these tests, through JSON request lines and checks
 * the one-key replies in arrival order. Tests share its state, such as the latest WebSocket
 * client, and read lines strictly in turn, so a stray or missing reply breaks the next read. The
 * last test calls Run in this process instead.
 */
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using Torritix.SupportAssist.Client.DomainModel;
using Xunit;

namespace Torritix.SupportAssist.Client.AppWire.Tests
{
    /// <summary>Each job of AppWire, through the UI's requests to the running program.</summary>
    public class AppWireTests : IClassFixture<AppWireFixture>
    {
        /// <summary>
        /// The echo server returns this text, so AppWire receives it as the server's reply;
        /// RESPONSE is swapped for the list's entries.
        /// </summary>
        private const string ApiReply = "{\"MessageHeader\":{\"MessageID\":\"ClientRequest\",\"Command\":\"GetApiResponse\",\"Message\":{\"ClientRequest\":{\"Response\":[RESPONSE]}}}}";

        private readonly AppWireFixture fixture;

        private readonly RunningProgram appWire;

        public AppWireTests(AppWireFixture fixture)
        {
            this.fixture = fixture;
            appWire = fixture.AppWire;
        }

        [Fact]
        public void GetLaunchArgumentsAnswersTheArguments()
        {
            LaunchArgs launchArgs = JsonSerializer.Deserialize<LaunchArgs>(appWire.Ask("GetLaunchArguments", ""));
            Assert.Equal(fixture.WsUrl, launchArgs.WebSocketUrl);
            Assert.Equal(fixture.CertificatePath, launchArgs.CertificatePath);
        }

        [Fact]
        public void SetUpWebSocketWithNoServerReportsAnError()
        {
            // Nothing is expected to listen on port 9, so the error line comes before the "False"
            // answer.
            appWire.Send("SetUpWebSocket", "ws://127.0.0.1:9/");
            Assert.Equal("WebSocketError", appWire.Next("FromSocket"));
            Assert.Equal("False", appWire.Next("SetUpWebSocket"));
        }

        [Fact]
        public void InvokeWebSocketPassesTheServersRepliesToTheUI()
        {
            Assert.Equal("True", appWire.Ask("SetUpWebSocket", fixture.WsUrl));
            appWire.Send("InvokeWebSocket", ApiReply.Replace("RESPONSE", "{\"Key\":\"K\",\"Value\":\"V\"}"));
            // Each Key of the Response list is expected back under "InvokeWebSocket_" plus that
            // key.
            Assert.Equal("V", appWire.Next("InvokeWebSocket_K"));
            // An empty Response list must produce no line, or the read below would get it instead
            // of the echoed text.
            appWire.Send("InvokeWebSocket", ApiReply.Replace("RESPONSE", ""));
            appWire.Send("InvokeWebSocketUI", "plain text");
            Assert.Equal("plain text", appWire.Next("FromSocket"));
        }

        [Fact]
        public void SetUpWebSocketOpensTheConnectionAndIsAliveFollows()
        {
            Assert.Equal("True", appWire.Ask("SetUpWebSocket", fixture.WsUrl));
            Assert.Equal("OPEN", appWire.Ask("ServiceStatus", ""));
            // Expects an IsAlive line within 35 seconds once connected.
            Assert.True(appWire.IsAlive.Wait(35000));
        }

        [Fact]
        public void WssTrustsTheCertificateOfTheLaunchArguments()
        {
            // The self-signed certificate is expected to be accepted through the certificate path
            // of the launch arguments.
            Assert.Equal("True", appWire.Ask("SetUpWebSocket", fixture.WssUrl));
        }

        [Fact]
        public void WithoutArgumentsNothingIsSetUpOrTrusted()
        {
            using RunningProgram bare = new RunningProgram("AppWire.dll");
            Assert.Equal("null", bare.Ask("GetLaunchArguments", ""));
            Assert.Equal("CLOSED", bare.Ask("ServiceStatus", ""));
            // No client exists yet, so the invoke throws and is answered "False".
            Assert.Equal("False", bare.Ask("InvokeWebSocket", "text"));
            bare.Send("SetUpWebSocket", fixture.WssUrl);
            Assert.Equal("WebSocketError", bare.Next("FromSocket"));
            Assert.Equal("False", bare.Next("SetUpWebSocket"));
        }

        [Fact]
        public void ValidateUrlAnswersForUIRequestKeysAlone()
        {
            // Unknown must get no reply, or the next Ask would read a line with the wrong key.
            appWire.Send("Unknown", "https://example.org/a");
            Assert.Equal("True", appWire.Ask("ValidateUrl", "https://example.org/a"));
            Assert.Equal("False", appWire.Ask("ValidateUrl", "example.org/a"));
        }

        [Fact]
        public void OpenRequestsStartTheDefaultProgram()
        {
            Assert.Equal("True", appWire.Ask("OpenMigrationPDF", "/tmp/Migration.pdf"));
            Assert.Equal("True", appWire.Ask("OpenStaticURL", "https://example.org/a"));
            string opened = fixture.Folder + "/opened";
            // Sorted because the two script runs may finish in either order; polled up to 10
            // seconds because they run apart from AppWire.
            Assert.True(SpinWait.SpinUntil(() => File.Exists(opened) && File.ReadAllLines(opened).Order().SequenceEqual(["/tmp/Migration.pdf", "https://example.org/a"]), 10000));
        }

        [Fact]
        public void SaveSurveyDetailsWritesTheFile()
        {
            Assert.Equal("True", appWire.Ask("SaveSurveyDetails", "{\"Rating\":5}"));
            // The file lies under Folder because the fixture points XDG_DATA_HOME there.
            Assert.Equal("{\"Rating\":5}", File.ReadAllText(fixture.Folder + "/SupportAssistAgent/SurveyDetails.json"));
        }

        [Fact]
        public async Task RunEndsWhenTheConnectionDoesNotOpen()
        {
            // An empty AppServiceName is expected to make the open fail, so Run must return;
            // WhenAny gives back run only if it ends within 10 seconds.
            Task run = Task.Run(() => new AppWireService().Run(new string[0], new AppServiceConnectionProxy { AppServiceName = "" }));
            Assert.Same(run, await Task.WhenAny(run, Task.Delay(10000)));
        }
    }
}
