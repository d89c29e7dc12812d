using System;

namespace Torritix.SupportAssist.Client.WebSocketClient
{
    /// <summary>A client connection to a WebSocket server.</summary>
    public interface IWebSocketClient
    {
        event EventHandler<WSClientErrorCode> OnError;

        event EventHandler<string> OnServerMessageReceived;

        event EventHandler<WsClientConnectionState> OnConnected;

        WsClientConnectionState ConnectionState { get; }

        /// <summary>Connects within timeoutSeconds, trusting also the server certificate in the file certificatePath.</summary>
        void Connect(string url, string certificatePath, int timeoutSeconds);

        void SendMessage(string message);
    }
}
