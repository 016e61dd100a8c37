/*
 * Wraps a Lagencontainer in a new ROLagencontainer, which copies its positions.
 */
using System.Diagnostics.CodeAnalysis;

namespace Melmeren;

public static class LagencontainerExts
{
    public static ROLagencontainer<T> AsReadOnly<T>(this Lagencontainer<T> rc) where T : new()
        => new(rc);
}
