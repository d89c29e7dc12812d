namespace Torritix.SupportAssist.Client.WebSocketClient
{
    /// <summary>What went wrong on a WebSocket connection.</summary>
    public enum WSClientErrorCode
    {
        ConnectFailed,
        ConnectionLost,
        SendFailed
    }
}
