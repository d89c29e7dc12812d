using System;
using System.Text.Json;
using Torritix.SupportAssist.Client.Logger;
using Torritix.SupportAssist.Client.WebSocketClient;
using System.Timers;
using Torritix.SupportAssist.Client.DomainModel;
using System.Text.Json.Serialization;

namespace Torritix.SupportAssist.Client.AppWire
{
    public sealed class WebSocketServerClient
    {
        private readonly ILogger Logger = LogManager.GetLogger(typeof(WebSocketServerClient));
        private Timer timer;

        public IWebSocketClient WSClientConnection { get; set; } = new Torritix.SupportAssist.Client.WebSocketClient.WebSocketClient();
        public string WebSocketGUID { get; set; }

        /// <summary>
        /// Setup the WebSocket connection at given URL
        /// </summary>
        /// <param name="url">WS Server url</param>
        /// <returns>True if connection setup successfully</returns>
        public bool ConnectionSetup(string url)
        {
            // Handlers are added on every call, so calling this twice on one client delivers each
            // event twice.
            WSClientConnection.OnError += WSClientConnection_OnError;
            WSClientConnection.OnServerMessageReceived += WSClientConnection_OnServerMessageReceived;
            WSClientConnection.OnConnected += WebSocketClient_OnConnected;
            // Waits up to 30 seconds for the connection; a null LaunchArguments passes a null
            // certificate path.
            WSClientConnection.Connect(url, AppServiceConstants.LaunchArguments?.CertificatePath, 30);

            // Reports only the state right after Connect returns; a later drop is reported through
            // OnError instead.
            return WSClientConnection.ConnectionState == WsClientConnectionState.OPEN;
        }

        /// <summary>
        /// Event triggered when an error occurs in the WS connection
        /// </summary>
        /// <param name="sender">Object that triggered the event</param>
        /// <param name="e">Error triggered</param>
        private void WSClientConnection_OnError(object sender, WSClientErrorCode e)
        {
            Logger.Error(string.Format("WSClient : connection error : {0}", e));
            if (e == WSClientErrorCode.ConnectionLost)
            {
                timer?.Dispose();
            }
            AppWireService.SendMessageToUI("FromSocket", "WebSocketError");
        }

        /// <summary>
        /// Event triggered when message received from WS Server
        /// </summary>
        /// <param name="sender">Object that triggered upon receiving message</param>
        /// <param name="response">Response string from WS Server</param>
        private void WSClientConnection_OnServerMessageReceived(object sender, string response)
        {
            if (string.IsNullOrEmpty(response))
            {
                return;
            }

            // A cheap substring check runs first so ordinary messages skip JSON parsing; anything
            // failing the full match below falls through and is forwarded unchanged.
            if (response.Contains("ClientRequest") &&
                    response.Contains("GetApiResponse"))
            {
                try
                {
                    // JsonStringEnumConverter lets enum fields arrive as names rather than
                    // numbers.
                    BaseModel baseModel = JsonSerializer.Deserialize<BaseModel>(response, new JsonSerializerOptions { Converters = { new JsonStringEnumConverter() } });
                    if (baseModel != null &&
                            baseModel.MessageHeader != null &&
                            baseModel.MessageHeader.MessageID == "ClientRequest" &&
                            baseModel.MessageHeader.Command == "GetApiResponse" &&
                            baseModel.MessageHeader.Message != null &&
                            baseModel.MessageHeader.Message.ContainsKey("ClientRequest"))
                    {
                        // Only the first Response entry is used; an empty list throws and is
                        // caught below, so nothing reaches the UI.
                        ClientRequest clientRequest = JsonSerializer.Deserialize<ClientRequest>(baseModel.MessageHeader.Message["ClientRequest"].ToString());
                        // The UI request is matched by key, so "InvokeWebSocket_" plus the key
                        // must equal what the UI waits for.
                        AppWireService.SendMessageToUI("InvokeWebSocket_" + clientRequest.Response[0].Key, clientRequest.Response[0].Value);
                        return;
                    }
                }
                catch (Exception exception)
                {
                    Logger.Error("Exception occurred while getting ClientRequest from the message: " + exception.Message);
                    // A message that looked like an API reply but failed to parse is dropped, not
                    // forwarded as a raw FromSocket message.
                    return;
                }
            }

            // Every message that is not a recognised API reply goes to the UI as raw text under
            // "FromSocket".
            AppWireService.SendMessageToUI("FromSocket", response);
        }

        /// <summary>
        /// Event triggered when WS is connected
        /// </summary>
        /// <param name="sender">Object triggered the event</param>
        /// <param name="e">No params passed with the event</param>
        private void WebSocketClient_OnConnected(object sender, WsClientConnectionState e)
        {
            Logger.Info("WSClient : WS opened");            
            // 30000 - 5000 = 25000 ms, so the signal fires five seconds before a 30-second window
            // would run out. The timer stops when the connection is lost.
            timer = new Timer(30000.0 - 5000.0);
            // Elapsed runs on a thread-pool thread, not the thread that connected.
            timer.Elapsed += Timer_Elapsed;
            timer.Start();
        }

        /// <summary>
        /// Event triggered when WS idle
        /// </summary>
        /// <param name="sender">Object that triggered the event</param>
        /// <param name="e">Time at which the event was triggered</param>
        private void Timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            SendIsAlive(sender, e);
        }

        /// <summary>
        /// WS Ping to AppWire
        /// </summary>
        /// <param name="o"></param>
        /// <param name="e"></param>
        private void SendIsAlive(object o, ElapsedEventArgs e)
        {
            // The keep-alive goes to the UI over App Services, not to the WebSocket server.
            AppWireService.SendMessageToUI("IsAlive", "IsAlive");
        }

        /// <summary>
        /// Sends a specified message to the web socket server through WS client
        /// </summary>
        /// <param name="message"></param>
        public void SendMessageToWebSocketServer(string message)
        {
            // Setting WSClientConnection to null makes sends silently do nothing.
            if (WSClientConnection != null)
            {
                WSClientConnection.SendMessage(message);
            }
        }
    }
}
