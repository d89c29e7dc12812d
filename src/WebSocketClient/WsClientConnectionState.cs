namespace Torritix.SupportAssist.Client.WebSocketClient
{
    /// <summary>The state of a WebSocket connection.</summary>
    public enum WsClientConnectionState
    {
        CLOSED,
        OPEN
    }
}
