// Stand-in for a Windows type.
namespace Windows.Foundation
{
    /// <summary>Handles an event of a sender of a known type.</summary>
    public delegate void TypedEventHandler<TSender, TResult>(TSender sender, TResult args);
}
