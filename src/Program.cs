using System;
using System.Linq;

namespace Torritix.SupportAssist.Client.AppWire
{
    public static class Program
    {
        /// <summary>
        /// The main entry point of the AppWire service.
        /// </summary>
        /// <param name="args">This variable is used to bind the UWP AppServices to the service</param>
        public static void Main(string[] args)
        {
            //Bind with the UWP AppServices
            IAppServiceConnectionProxy appServiceConnectionProxy = new AppServiceConnectionProxy();

            // The third argument selects the packaged UI as the target; with fewer than three
            // arguments the proxy keeps its default service name and package family.
            if (args != null && args.Length > 2 && args[2].Contains(AppServiceConstants.SupportAssistUIName))
            {
                appServiceConnectionProxy.AppServiceName = AppServiceConstants.CommunicationAppServiceName;
                // Package.Current only resolves when this process runs with package identity.
                appServiceConnectionProxy.PackageFamilyName = Windows.ApplicationModel.Package.Current.Id.FamilyName;
            }

            AppWireService appWireService = new AppWireService();

            //Starts executing the AppWire service
            appWireService.Run(args, appServiceConnectionProxy);
        }
    }
}
