using Torritix.SupportAssist.Client.DomainModel;
namespace Torritix.SupportAssist.Client.AppWire
{
    /// <summary>
    /// The service name and package family name must match what the packaged interface declares,
    /// otherwise opening the connection fails instead of reaching the interface.
    /// </summary>
    public static class AppServiceConstants
    {
        #region Properties

        /// <summary>
        /// The supportassistUI name of Message.
        /// </summary>
        public const string SupportAssistUIName = "SupportAssistUI";

        /// <summary>
        /// Lower-case form, kept separate from SupportAssistUIName, so a comparison against one
        /// does not match the other.
        /// </summary>
        public const string SupportAssistClientUIName = "supportassistclientui";
        /// <summary>
        /// The Application Package family name.
        /// </summary>
        public const string AppxPackageFamilyName = "TorritixInc.TorritixSupportAssistforPCAPPs_htrsf667h5kn2";

        /// <summary>
        /// The AppService Name.
        /// </summary>
        public const string CommunicationAppServiceName = "CommunicationService";

        /// <summary>
        /// Ip Address.
        /// </summary>
        public const string HostName = "127.0.0.1";

        /// <summary>
        /// Cancel notification.
        /// </summary>
        public const string CancelIntimation = "CancelIntimation";

        /// <summary>
        /// SupportAssist Common Background Toast.
        /// </summary>
        public const string CommonBackgroundShowNotificn = "CommonBackground.ShowNotificn";

        /// <summary>
        /// Local Download Path.
        /// </summary>
        public const string LocalDownloadPath = @"SupportAssistAgent\AutoUpdate\";

        /// <summary>
        /// Update Installer name.
        /// </summary>
        public const string InstallerName = "SupportAssistInstaller.exe";

        /// <summary>
        /// Registry key key path.
        /// </summary>
        public const string RegistrySAAKey = @"SOFTWARE\Torritix\SupportAssistAgent";

        /// <summary>
        /// Launch arguments.
        /// </summary>
        public static LaunchArgs LaunchArguments { get; set; }
        #endregion
    }
}
