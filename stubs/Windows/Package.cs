// Stand-in for a Windows type.
namespace Windows.ApplicationModel
{
    /// <summary>The package this process is taken to run in.</summary>
    public sealed class Package
    {
        public static Package Current { get; } = new Package();

        public PackageId Id { get; } = new PackageId();
    }
}
