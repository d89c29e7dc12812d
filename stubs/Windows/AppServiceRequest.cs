// Stand-in for a Windows type.
using Windows.Foundation.Collections;

namespace Windows.ApplicationModel.AppService
{
    /// <summary>A request from the far end.</summary>
    public sealed class AppServiceRequest
    {
        public ValueSet Message { get; init; }
    }
}
