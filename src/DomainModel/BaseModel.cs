namespace Torritix.SupportAssist.Client.DomainModel
{
    /// <summary>A message from the WebSocket server.</summary>
    public class BaseModel
    {
        public MessageHeader MessageHeader { get; set; }
    }
}
