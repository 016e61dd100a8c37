/*
 * Hashes Punkt values by delegating to their own GetHashCode.
 */
using System.Collections.Generic;

namespace Melmeren;

internal partial class PunktEqualityComparer : IEqualityComparer<Punkt>
{
    public int GetHashCode(Punkt p)
    {
        return p.GetHashCode();
    }
}
