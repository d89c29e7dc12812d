using System.Collections.Generic;

namespace Torritix.SupportAssist.Client.DomainModel
{
    /// <summary>The server's answer to an API request.</summary>
    public class ClientRequest
    {
        public List<KeyValuePair<string, string>> Response { get; set; }
    }
}
