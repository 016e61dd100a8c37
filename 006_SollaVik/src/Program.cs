/*
 * Starts the Windows Forms application. It builds program data from this assembly's build info,
 * sets up the global manager and settings object, reads the settings file, deletes any existing
 * debug file and checks the licence, and only then opens the main form. If reading the settings,
 * the licence check or that check's exception handler fails, a message box is shown and Main
 * returns before Application.Run, so no form opens. The static properties at the bottom are
 * initialised before the body of Main runs.
 */
using Melmeren;
using System;
using System.Windows.Forms;
using static Melmeren.Builddaten;

namespace SollaVik
{
    internal static class Program
    {
        /// <summary>
        ///  Der Haupteinstiegspunkt für die Anwendung.
        /// </summary>
        [STAThread]
        static void Main()
        {
            // To customize application configuration such as set high DPI settings or default font,
            // see https://aka.ms/applicationconfiguration.
            ApplicationConfiguration.Initialize();

            var anwendung = BamAnwendung.BAMLabel;

            // The GUID is copied into a local because a property cannot be passed by ref.
            var guid = EigenAssemblydaten.GUID;
            var PROGDATEN = new Melmeren.Programdaten(anwendung,
                    EigenAssemblydaten.Hauptnebenversion, ref guid, EinsatzmgrObnoRio.Loggenpfad);

            // The language is read from the LangIndex value of Registrynode with 0 passed as the
            // default, then cast to Sprache.
            Melmeren.BamGlo.Einsatzmgr = new(PROGDATEN, LibraryVersion.Zahl,
                new Microsoft.CodeAnalysis.Optional<(Sprache, BinaryNumSys)>(((Sprache)Registrynode.Eintragswert<int>("LangIndex", false, 0), default(BinaryNumSys))),
                QuaternaryNumSys.Dezimal);
			
            // Einstell must be assigned here because the settings file is read through
            // BamGlo.Einstell on the next line.
            Melmeren.BamGlo.Einstell = new();

            Aufgabenbericht aBericht; if ((aBericht = BamGlo.Einstell.Dateilesen(BamVoreinstellungen.GetDateipfad())).IsFehler())
            {
                MessageBox.Show(aBericht.Text, "SollaVik: " + aBericht.Titel);
                Application.Exit();
                return;
            }
            // Deleting at each start keeps a debug file from an earlier run from remaining.
            if (System.IO.File.Exists(BamGlo.Einsatzmgr.Progdaten.Debugpfad))
                System.IO.File.Delete(BamGlo.Einsatzmgr.Progdaten.Debugpfad);

            try
            {
                // An exception thrown by the licence check is caught below and ends startup just
                // as an invalid licence does.
                if (!Melmeren.BamGlo.Einsatzmgr.Lizenzgueltigkeit())
                {
                    MessageBox.Show("Licence invalid", "SollaVik");
                    Application.Exit();
                    return;
                }
            }
            catch (Exception e)
            {
                MessageBox.Show("Programmstart error: " + e.Message);
                Application.Exit();
                return;
            }
                
            Application.Run(new Etikettform());
        }
        internal static BamBuildinfo<BamAnwendung> EigenAssemblydaten { get; } =
            new(BamAnwendung.BAMLabel, System.Reflection.Assembly.GetExecutingAssembly());

        /// <summary>
        /// This depends on EigenAssemblydaten, which is declared above it and so is initialised
        /// first.
        /// </summary>
        internal static string VersionStr { get; } = EigenAssemblydaten.Hauptnebenversion.ToString();

        internal static WinRegistrySpeicherort Registrynode { get; } = new(Microsoft.Win32.RegistryHive.CurrentUser, @"Software\MELMEREN\Tag", "lastFolder");
    }
}
