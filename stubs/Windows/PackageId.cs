// Stand-in for a Windows type.
namespace Windows.ApplicationModel
{
    /// <summary>A package's identity, fixed here.</summary>
    public sealed class PackageId
    {
        public string FamilyName => "AppWire.StandIn_0000000000000";
    }
}
