// Stand-in for a Windows type.
using System.Threading.Tasks;
using Windows.Foundation;

namespace System
{
    /// <summary>Waits on Windows operations as tasks.</summary>
    public static class WindowsRuntimeSystemExtensions
    {
        public static Task<TResult> AsTask<TResult>(this IAsyncOperation<TResult> operation) => Task.FromResult(operation.GetResults());
    }
}
