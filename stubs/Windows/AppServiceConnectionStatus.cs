// Stand-in for a Windows type.
namespace Windows.ApplicationModel.AppService
{
    /// <summary>The outcome of opening an App Service connection.</summary>
    public enum AppServiceConnectionStatus
    {
        Success,
        AppServiceUnavailable
    }
}
