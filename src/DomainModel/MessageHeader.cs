using System.Collections.Generic;

namespace Torritix.SupportAssist.Client.DomainModel
{
    /// <summary>A message's header; ToString() of a Message entry gives its JSON.</summary>
    public class MessageHeader
    {
        public string MessageID { get; set; }

        public string Command { get; set; }

        public Dictionary<string, object> Message { get; set; }
    }
}
