namespace Torritix.SupportAssist.Client.DomainModel
{
    /// <summary>The arguments AppWire was started with.</summary>
    public class LaunchArgs
    {
        public string WebSocketUrl { get; set; }

        public string CertificatePath { get; set; }
    }
}
