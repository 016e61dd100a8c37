using System.Reflection;

using Melmeren;

namespace BamRED;

/// <summary>
/// What BamRED used to get from its own program: it is a library now and opened by the host
/// program, so the build data come from the host's (entry) assembly, the embedded resources from
/// this library and the settings from BamRED's registry node.
/// </summary>
internal static class Program
{
    internal static Assembly Assembly { get; } = typeof(Program).Assembly;

    internal static BamBuildinfo<BamAnwendung> EigenAssemblydaten { get; } =
        new(BamAnwendung.BamRED, Assembly.GetEntryAssembly() ?? Assembly);

    internal static WinRegistrySpeicherort Registrynode { get; } =
        new(Microsoft.Win32.RegistryHive.CurrentUser, @"Software\MELMEREN\BamRED", "lastFolder");
}
