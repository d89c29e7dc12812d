using Torritix.SupportAssist.Client.Logger;
using System;
using Windows.ApplicationModel.AppService;
using Windows.Foundation.Collections;

namespace Torritix.SupportAssist.Client.AppWire
{
    /// <summary>
    /// The Sender App Communication service connection proxy for SupportAssist application.
    /// </summary>
    public class AppServiceConnectionProxy : IAppServiceConnectionProxy
    {
        #region Fields

        /// <summary>
        /// Instances of <see cref="AppServiceConnection"/>.
        /// </summary>
        private AppServiceConnection connection;

        /// <summary>
        /// Logger reference.
        /// </summary>
        private readonly ILogger Logger = LogManager.GetLogger(typeof(AppServiceConnectionProxy));

        #endregion

        #region Properties

        /// <summary>
        /// AppServiceName.
        /// </summary>
        public string AppServiceName { get; set; } = AppServiceConstants.CommunicationAppServiceName;

        /// <summary>
        /// AppPackageFamilyName.
        /// </summary>
        public string PackageFamilyName { get; set; } = AppServiceConstants.AppxPackageFamilyName;

        #endregion

        #region AppService Connection

        /// <summary>
        /// Event that is triggered when appservice receives request.
        /// </summary>
        public event EventHandler<ValueSet> RequestReceived;

        /// <summary>
        /// Open an AppServiceConnection asynchronously.
        /// Should be called before any appservice communication and yield will return AppServiceConnectionStatus.
        /// </summary>
        /// <returns>Returns AppServiceConnectionStatus.</returns>
        public Windows.Foundation.IAsyncOperation<AppServiceConnectionStatus> OpenAsync()
        {
            // AppServiceName and PackageFamilyName must be set before this call; they are copied
            // into the new connection here, and changing them later has no effect until the next
            // open.
            Logger.Info("Initiating App Service Connection With UI");

            // Each call replaces the stored connection; the previous one is not closed or unhooked
            // here, so it keeps forwarding requests until it is disposed.
            connection = new AppServiceConnection
            {
                AppServiceName = AppServiceName,
                PackageFamilyName = PackageFamilyName
            };

            connection.RequestReceived += Connection_RequestReceived;
            // The handler is attached before the connection opens, so requests that arrive right
            // after opening still reach subscribers.
            return connection.OpenAsync();
        }

        /// <summary>
        /// Handles requests from UI.
        /// </summary>
        /// <param name="sender">AppServiceConnection instance.</param>
        /// <param name="args">Contains information about request message.</param>
        private void Connection_RequestReceived(AppServiceConnection sender, AppServiceRequestReceivedEventArgs args)
        {
            // Only the message body is passed on, so subscribers cannot send a reply through the
            // original request, and the sender sees whatever default response the platform gives.
            RequestReceived?.Invoke(this, args.Request.Message);
        }

        /// <summary>
        /// Asynchronously sends a message to the other app service endpoint and gets a response back.
        /// </summary>
        /// <param name="message">Content of the message. The message can be of any size.</param>
        /// <returns>AppServiceResponse.</returns>
        public Windows.Foundation.IAsyncOperation<AppServiceResponse> SendMessageAsync(ValueSet message)
        {
            // Throws a null reference error if called before OpenAsync, because the connection
            // only exists after that call.
            return connection.SendMessageAsync(message);
        }

        #endregion
    }
}
