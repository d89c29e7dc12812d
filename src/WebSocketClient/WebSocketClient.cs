/*
 * Wraps one ClientWebSocket behind blocking calls. Connect optionally pins a certificate, connects
 * within a timeout, then sets OPEN, raises OnConnected and starts Receive in the background.
 * Receive joins frames into whole messages until the connection ends, then sets CLOSED and raises
 * ConnectionLost. Failures are logged and reported through OnError rather than thrown.
 */
using System;
using System.IO;
using System.Net.Security;
using System.Net.WebSockets;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Torritix.SupportAssist.Client.Logger;

namespace Torritix.SupportAssist.Client.WebSocketClient
{
    /// <summary>A WebSocket client on ClientWebSocket.</summary>
    public class WebSocketClient : IWebSocketClient
    {
        #region Fields

        private readonly ILogger Logger = LogManager.GetLogger(typeof(WebSocketClient));

        /// <summary>
        /// A ClientWebSocket connects only once, so each instance serves one connection.
        /// </summary>
        private readonly ClientWebSocket socket = new ClientWebSocket();

        #endregion

        #region Properties

        public event EventHandler<WSClientErrorCode> OnError;

        public event EventHandler<string> OnServerMessageReceived;

        public event EventHandler<WsClientConnectionState> OnConnected;

        public WsClientConnectionState ConnectionState { get; private set; }

        #endregion

        #region Methods

        public void Connect(string url, string certificatePath, int timeoutSeconds)
        {
            try
            {
                if (!string.IsNullOrEmpty(certificatePath))
                {
                    // The pin is the SHA-1 thumbprint of the file's certificate; the callback must
                    // be set before ConnectAsync.
                    string trusted = X509CertificateLoader.LoadCertificateFromFile(certificatePath).GetCertHashString();
                    // Accepts a certificate that validates normally or one matching the pinned
                    // thumbprint, such as a self-signed server certificate.
                    socket.Options.RemoteCertificateValidationCallback = (sender, certificate, chain, errors) =>
                        errors == SslPolicyErrors.None || certificate?.GetCertHashString() == trusted;
                }

                using CancellationTokenSource timeout = new CancellationTokenSource(TimeSpan.FromSeconds(timeoutSeconds));
                // The token cancels the connect after timeoutSeconds; this call blocks until
                // success, failure or cancellation.
                socket.ConnectAsync(new Uri(url), timeout.Token).GetAwaiter().GetResult();
            }
            catch (Exception exception)
            {
                // Also reached for a malformed URL or an unreadable certificate file; the state
                // stays CLOSED and Receive never starts.
                Logger.Error("Exception occurred while connecting to " + url + ": " + exception.Message);
                OnError?.Invoke(this, WSClientErrorCode.ConnectFailed);
                return;
            }

            ConnectionState = WsClientConnectionState.OPEN;
            OnConnected?.Invoke(this, ConnectionState);
            // Not awaited, so messages and the final ConnectionLost are raised on a thread-pool
            // thread.
            Task.Run(Receive);
        }

        public void SendMessage(string message)
        {
            try
            {
                // Sends the whole text as one final frame; with no connection this throws and
                // becomes SendFailed.
                socket.SendAsync(Encoding.UTF8.GetBytes(message), WebSocketMessageType.Text, true, CancellationToken.None).GetAwaiter().GetResult();
            }
            catch (Exception exception)
            {
                Logger.Error("Exception occurred while sending a message: " + exception.Message);
                OnError?.Invoke(this, WSClientErrorCode.SendFailed);
            }
        }

        /// <summary>Raises OnServerMessageReceived for each whole message until the connection ends.</summary>
        private async Task Receive()
        {
            // A larger message arrives in several reads: 10000 bytes come as 4096, 4096 and 1808,
            // joined before a single event.
            byte[] buffer = new byte[4096];
            MemoryStream message = new MemoryStream();
            try
            {
                WebSocketReceiveResult result;
                while ((result = await socket.ReceiveAsync(buffer, CancellationToken.None)).MessageType != WebSocketMessageType.Close)
                {
                    message.Write(buffer, 0, result.Count);
                    if (result.EndOfMessage)
                    {
                        // Decoding only the joined bytes keeps a UTF-8 character split across
                        // reads intact.
                        OnServerMessageReceived?.Invoke(this, Encoding.UTF8.GetString(message.ToArray()));
                        message.SetLength(0);
                    }
                }
            }
            catch (Exception exception)
            {
                Logger.Error("Exception occurred while receiving: " + exception.Message);
            }

            // Reached after a close frame as well as after an error, so even a normal close raises
            // ConnectionLost.
            ConnectionState = WsClientConnectionState.CLOSED;
            OnError?.Invoke(this, WSClientErrorCode.ConnectionLost);
        }

        #endregion
    }
}
