// Stand-in for a Windows type.
namespace Windows.ApplicationModel.AppService
{
    /// <summary>The far end's response to a message.</summary>
    public sealed class AppServiceResponse
    {
    }
}
