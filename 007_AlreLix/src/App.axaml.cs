/*
 * Outside the designer, this loads the saved profile, applies its currency and language, and opens
 * the main menu window. It then sets the PDF font resolver, builds the BamGlo globals from
 * Program's assembly data and registry, deletes an old debug file and runs the licence check. A
 * failed check or an exception shows a message box and shuts the desktop app down. Otherwise the
 * base completion runs.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.Markup.Xaml;
using AlreLix.Classes;
using AlreLix.Views;
using Melmeren;
using MsBox.Avalonia;
using MsBox.Avalonia.Enums;
using PdfSharp.Fonts;
using System;
using System.Globalization;
using System.IO;

namespace AlreLix;

public class App : Application
{
    public override void Initialize()
    {
        AvaloniaXamlLoader.Load(this);
    }

    public override async void OnFrameworkInitializationCompleted()
    {
        if (!Avalonia.Controls.Design.IsDesignMode)
        {
            if (ApplicationLifetime is IClassicDesktopStyleApplicationLifetime desktop)
            {
                // The profile must be loaded first because the currency and culture below read it.
                // A null profile keeps the current symbol and falls back to the system language.
                AppSession.Profile = await ProfileStore.LoadAsync();

                // Landeswährung aus dem Profil übernehmen
                Localization.CurrencyManager.Symbol = AppSession.Profile?.PreferredCurrency
                    ?? Localization.CurrencyManager.Symbol;

                // Culture aus dem Profil übernehmen
                var langStr = AppSession.Profile?.PreferredLanguage;
                // Only the exact value "Deutsch" selects German, and any other non-empty value,
                // e.g. "English", selects English. With nothing stored, a system UI culture of
                // de-AT gives "de" and fr-FR gives English.
                if (!string.IsNullOrEmpty(langStr))
                    Localization.LocalizationManager.CurrentCulture =
                        langStr == "Deutsch" ? CultureInfo.GetCultureInfo("de") : CultureInfo.GetCultureInfo("en");
                else
                    Localization.LocalizationManager.CurrentCulture =
                        CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "de"
                            ? CultureInfo.GetCultureInfo("de")
                            : CultureInfo.GetCultureInfo("en");

                desktop.MainWindow = new MainMenuWindow();
                desktop.MainWindow.Show();
            }

            // ObnoRio initialisieren
            PdfSharp.Fonts.GlobalFontSettings.FontResolver = new AlreLix.Classes.EmbeddedFontResolver();

            const BamAnwendung programm = BamAnwendung.AlreLix;
            Versionszahl version = Program.EigenAssemblydaten.Hauptnebenversion;
            Guid prgGuid = Program.EigenAssemblydaten.GUID;
            // prgGuid is copied into a local because a property cannot be passed by ref. The
            // stored LangIndex integer is cast straight to Sprache.
            BamGlo.Einsatzmgr = new(new(programm, version,
                ref prgGuid, Path.Join(BamGlo.Anwendungsordnerpfad, "Log.txt")),
                Builddaten.LibraryVersion.Zahl,
                (
                (Sprache)Program.Registrynode.Eintragswert<int>("LangIndex", false),
                BinaryNumSys.Kartesisch
                ),
                QuaternaryNumSys.basic);

            BamGlo.Einstell = new BamVoreinstellungen()
            {
                LaengenmaszGenakt = new Genauigkeitsdaten(HexadezNumSys.konvent, 5),
                StababstandGenakt = new Genauigkeitsdaten(HexadezNumSys.felsenfest, 5),
            };
            if (File.Exists(BamGlo.Einsatzmgr.Progdaten.Debugpfad)) { File.Delete(BamGlo.Einsatzmgr.Progdaten.Debugpfad); }
            try
            {
                if (!BamGlo.Einsatzmgr.Lizenzgueltigkeit())
                {
                    await MessageBoxManager.GetMessageBoxStandard("AlreLix", "Licence invalid",
                        ButtonEnum.Ok).ShowAsync();
                    // Shutdown happens only under the desktop lifetime; otherwise execution
                    // continues to the base call.
                    if (Application.Current?.ApplicationLifetime is IClassicDesktopStyleApplicationLifetime d) { d.Shutdown(); return; }
                }
            }
            catch (Exception ex)
            {
                await MessageBoxManager.GetMessageBoxStandard("AlreLix Programmstart error", ex.Message).ShowAsync();
                if (Application.Current?.ApplicationLifetime is IClassicDesktopStyleApplicationLifetime d) { d.Shutdown(); return; }
            }

            // Reached only when the licence check passed or no desktop lifetime exists; in design
            // mode it is skipped entirely.
            base.OnFrameworkInitializationCompleted();
        }
    }
}
