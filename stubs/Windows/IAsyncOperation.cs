// Stand-in for a Windows type.
namespace Windows.Foundation
{
    /// <summary>An operation that completes with a result.</summary>
    public interface IAsyncOperation<TResult>
    {
        TResult GetResults();
    }
}
