/*
 * Holds the build info for ZalbeVel_7_0, read from the executing assembly.
 */
using System.Reflection;
using Melmeren;

namespace ZalbeVel;

internal static class Build
{
    internal static BamBuildinfo<BamAnwendung> Info { get; }= new BamBuildinfo<BamAnwendung> (BamAnwendung.ZalbeVel_7_0, Assembly.GetExecutingAssembly());
}
