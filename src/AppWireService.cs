/*
 * Bridges the UI's App Service requests to a WebSocket connection and sends each answer back under
 * the request's own key. Run must come first: it stores the launch arguments, keeps the proxy in a
 * static field for SendMessageToUI, subscribes the handler, opens the connection and then blocks.
 * Each request entry is dispatched by Answer, and any exception becomes "False". SetUpWebSocket
 * creates the client that invoke and status requests use, so before it an invoke answers "False"
 * and a status request answers "CLOSED".
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text.Json;
using System.Threading;
using Torritix.SupportAssist.Client.DomainModel;
using Torritix.SupportAssist.Client.Logger;
using Torritix.SupportAssist.Client.WebSocketClient;
using Windows.ApplicationModel.AppService;
using Windows.Foundation.Collections;

namespace Torritix.SupportAssist.Client.AppWire
{
    /// <summary>Answers the UI's App Service requests and joins them to the WebSocket server.</summary>
    public class AppWireService
    {
        #region Fields

        private static readonly ILogger Logger = LogManager.GetLogger(typeof(AppWireService));

        /// <summary>
        /// Null until Run sets it; a send before then throws inside SendMessageToUI's try and is
        /// only logged.
        /// </summary>
        private static IAppServiceConnectionProxy appServiceConnectionProxy;

        /// <summary>
        /// Replaced by each SetUpWebSocket request.
        /// </summary>
        private WebSocketServerClient webSocketServerClient;

        #endregion

        #region Methods

        /// <summary>Opens the connection to the UI; args are the WebSocket server's URL and the certificate path.</summary>
        public void Run(string[] args, IAppServiceConnectionProxy proxy)
        {
            // With no arguments LaunchArguments is left unset, so GetLaunchArguments answers
            // "null"; one argument leaves CertificatePath null, and arguments past the second are
            // ignored.
            if (args != null && args.Length > 0)
            {
                AppServiceConstants.LaunchArguments = new LaunchArgs { WebSocketUrl = args[0], CertificatePath = args.Length > 1 ? args[1] : null };
            }

            appServiceConnectionProxy = proxy;
            proxy.RequestReceived += Proxy_RequestReceived;
            AppServiceConnectionStatus status = proxy.OpenAsync().AsTask().Result;
            Logger.Info("App Service connection status: " + status);
            if (status != AppServiceConnectionStatus.Success)
            {
                Logger.Error("App Service connection failed, AppWire ends");
                return;
            }

            // Parks this thread for good so the process stays up while requests are handled in
            // Proxy_RequestReceived; only a failed open lets Run return.
            Thread.Sleep(Timeout.Infinite);
        }

        /// <summary>Sends the value to the UI under the key.</summary>
        public static void SendMessageToUI(string key, string value)
        {
            try
            {
                appServiceConnectionProxy.SendMessageAsync(new ValueSet { { key, value } }).AsTask().Wait();
            }
            catch (Exception exception)
            {
                Logger.Error("Exception occurred while sending " + key + " to the UI: " + exception.Message);
            }
        }

        /// <summary>Answers each UIRequestKey of a request under its own key.</summary>
        private void Proxy_RequestReceived(object sender, ValueSet request)
        {
            foreach (KeyValuePair<string, object> entry in request)
            {
                // Matches enum names case-sensitively; an unknown key gets no reply at all.
                if (!Enum.IsDefined(typeof(UIRequestKey), entry.Key))
                {
                    Logger.Error("Skipped a request that is no UIRequestKey: " + entry.Key);
                    continue;
                }

                string answer;
                try
                {
                    answer = Answer(Enum.Parse<UIRequestKey>(entry.Key), entry.Value?.ToString());
                }
                catch (Exception exception)
                {
                    Logger.Error("Exception occurred while answering " + entry.Key + ": " + exception.Message);
                    // For example, InvokeWebSocket before any SetUpWebSocket dereferences a null
                    // client and is answered "False".
                    answer = bool.FalseString;
                }

                // Answer gives null for the invoke requests, so nothing is sent under their key
                // here.
                if (answer != null)
                {
                    SendMessageToUI(entry.Key, answer);
                }
            }
        }

        /// <summary>Carries out one request; its answer, or null when the server answers instead.</summary>
        private string Answer(UIRequestKey key, string value)
        {
            switch (key)
            {
                case UIRequestKey.GetLaunchArguments:
                    return JsonSerializer.Serialize(AppServiceConstants.LaunchArguments);
                case UIRequestKey.SetUpWebSocket:
                    webSocketServerClient = new WebSocketServerClient();
                    return webSocketServerClient.ConnectionSetup(value).ToString();
                case UIRequestKey.InvokeWebSocket:
                case UIRequestKey.InvokeWebSocketUI:
                    webSocketServerClient.SendMessageToWebSocketServer(value);
                    return null;
                case UIRequestKey.ValidateUrl:
                    return Uri.IsWellFormedUriString(value, UriKind.Absolute).ToString();
                case UIRequestKey.OpenMigrationPDF:
                case UIRequestKey.OpenStaticURL:
                    // Shell execution hands the path or URL to the system's default handler; if it
                    // cannot start, the exception turns the answer into "False".
                    Process.Start(new ProcessStartInfo(value) { UseShellExecute = true });
                    return bool.TrueString;
                case UIRequestKey.SaveSurveyDetails:
                    string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "SupportAssistAgent");
                    Directory.CreateDirectory(folder);
                    // Writes the value verbatim, replacing any earlier file; CreateDirectory does
                    // nothing when the folder exists.
                    File.WriteAllText(Path.Combine(folder, "SurveyDetails.json"), value);
                    return bool.TrueString;
                default:
                    // Every other defined key, such as ServiceStatus, answers the connection
                    // state, "CLOSED" while no client exists.
                    return (webSocketServerClient?.WSClientConnection.ConnectionState ?? WsClientConnectionState.CLOSED).ToString();
            }
        }

        #endregion
    }
}
