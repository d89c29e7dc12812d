// Stand-in: its operations complete before they are returned.
namespace Windows.Foundation
{
    /// <summary>An operation that has completed with its result.</summary>
    internal sealed class CompletedOperation<TResult>(TResult result) : IAsyncOperation<TResult>
    {
        public TResult GetResults() => result;
    }
}
