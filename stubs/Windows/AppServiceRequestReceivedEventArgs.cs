// Stand-in for a Windows type.
namespace Windows.ApplicationModel.AppService
{
    /// <summary>Holds a request from the far end.</summary>
    public sealed class AppServiceRequestReceivedEventArgs
    {
        public AppServiceRequest Request { get; init; }
    }
}
