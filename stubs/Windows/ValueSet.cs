// Stand-in for a Windows type.
using System.Collections.Generic;

namespace Windows.Foundation.Collections
{
    /// <summary>A message of named values.</summary>
    public sealed class ValueSet : Dictionary<string, object>
    {
    }
}
