using System;
using Windows.ApplicationModel.AppService;
using Windows.Foundation;
using Windows.Foundation.Collections;

namespace Torritix.SupportAssist.Client.AppWire
{
    /// <summary>
    /// Interface that specifies the properties and methods of the AppServices
    /// </summary>
    public interface IAppServiceConnectionProxy
    {
        /// <summary>
        /// Raised for each incoming App Service request; handlers receive the request's ValueSet.
        /// </summary>
        event EventHandler<ValueSet> RequestReceived;

        string AppServiceName { get; set; }

        string PackageFamilyName { get; set; }

        /// <summary>
        /// Must complete with a Success status before SendMessageAsync can deliver anything.
        /// </summary>
        IAsyncOperation<AppServiceConnectionStatus> OpenAsync();

        IAsyncOperation<AppServiceResponse> SendMessageAsync(ValueSet message);
    }
    
    /// <summary>
    /// Enum that specifies that are requested via AppServices (AppWireService) and respond to it.
    /// </summary>
    public enum UIRequestKey
    {
        /// <summary>
        /// Member names double as request keys, so renaming one changes what the UI must send.
        /// </summary>
        GetLaunchArguments,
        SetUpWebSocket,
        InvokeWebSocket,
        InvokeWebSocketUI,
        ValidateUrl,
        OpenMigrationPDF,
        OpenStaticURL,
        SaveSurveyDetails,
        ServiceStatus  
    }
}
