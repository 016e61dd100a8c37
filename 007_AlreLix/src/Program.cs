/*
 * Main configures Avalonia with platform detection, the Inter font, trace logging and ReactiveUI,
 * then starts the classic desktop lifetime that App expects. The static properties hold this
 * assembly's build info, its version text and the current-user registry location from which App
 * reads LangIndex.
 */
using Avalonia;
using ReactiveUI.Avalonia;
using Melmeren;
using System;
using System.Reflection;

namespace AlreLix
{
    internal sealed class Program
    {
        internal static BamBuildinfo<BamAnwendung> EigenAssemblydaten { get; } = new
            BamBuildinfo<BamAnwendung>(BamAnwendung.AlreLix, Assembly.GetExecutingAssembly());

        internal static string VersionStr { get; } = EigenAssemblydaten.Hauptnebenversion.ToString();

        internal static WinRegistrySpeicherort Registrynode { get; } =
             new(Microsoft.Win32.RegistryHive.CurrentUser, @"Software\MELMEREN\CONsult", "lastFolder");

        [STAThread]
        public static void Main(string[] args) => BuildAvaloniaApp()
            .StartWithClassicDesktopLifetime(args);

        public static AppBuilder BuildAvaloniaApp()
            => AppBuilder.Configure<App>()
                .UsePlatformDetect()
                .WithInterFont()
                .LogToTrace()
                .UseReactiveUI(_ => { });
    }
}
