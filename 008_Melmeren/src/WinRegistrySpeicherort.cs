/*
 * Keeps program settings under one registry key, opened writable at construction below a chosen
 * hive, and records the last chosen folder path and the size and position of named dialogs there.
 * Dialog layouts go into a subkey named after the dialog, with one value per layout part; the
 * value names come from a four-part tuple that callers may replace. Reads fall back to defaults
 * instead of failing, and the record converts implicitly to its underlying key.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Numerics;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace Melmeren
{
    public record WinRegistrySpeicherort
    {
              /// <summary>
              /// Every instance method reads or writes below this key, so it must have been opened
              /// successfully by the constructor.
              /// </summary>
              public RegistryKey           Hauptverzeichnis                           { get; init; }
        private readonly    string           StammpfadInHKEY;
        private readonly    string           EintragsnameZuletztOrdnerpfadauswahl;
        /// <summary>
        /// The defaults give the value names "Height", "Width", "PosX" and "PosY".
        /// </summary>
        private             (string Height, string Width, string PosX, string PosY) DialoglayoutParameternamen { get; init; } =
                                                                                  (nameof(Size.Height), nameof(Size.Width), "PosX", "PosY");
        /// <summary>
        /// Scratch buffer with one slot per tuple element (four), reused and overwritten by each
        /// SetzeDialoglayout call.
        /// </summary>
        private             string[]         DialoglayoutParamscontainer          { get; init; }

        public WinRegistrySpeicherort(
            RegistryHive registryHive,
            string stammpfadInHive,
            string eintragsnameZuletztOrdnerpfadauswahl,
            (string Height, string Width, string PosX, string PosY) dialoglayoutParameternamen = default
        )
        {
            StammpfadInHKEY = stammpfadInHive;
            Hauptverzeichnis = RegistryMgr.OpenSubKey(Base(registryHive), StammpfadInHKEY, true, Bool.Yes, out bool adminrechteErforderlich);
            // Only a message is shown here; construction still goes on with whatever key was
            // returned.
            if (adminrechteErforderlich)
                MsgBox.Stop(BamSprache_.RechtsklickAufDesktopsymbole_AlsAdministratorAusführen(""), nameof(WinRegistrySpeicherort));
            EintragsnameZuletztOrdnerpfadauswahl = eintragsnameZuletztOrdnerpfadauswahl;
            // A default tuple has a null Height, so the built-in names stay in place; a supplied
            // tuple replaces all four names at once.
            if (dialoglayoutParameternamen.Height is not null)
                DialoglayoutParameternamen = dialoglayoutParameternamen;
            DialoglayoutParamscontainer = new string[((ITuple)DialoglayoutParameternamen).Length];
        }

        /// <summary>
        /// Maps the hive enum to the matching static root key; any other value throws
        /// InvalidEnumArgumentException.
        /// </summary>
        static private RegistryKey Base(RegistryHive registryHive) => registryHive switch
        {
            RegistryHive.ClassesRoot => Microsoft.Win32.Registry.ClassesRoot,
            RegistryHive.CurrentUser => Microsoft.Win32.Registry.CurrentUser,
            RegistryHive.LocalMachine => Microsoft.Win32.Registry.LocalMachine,
            RegistryHive.Users => Microsoft.Win32.Registry.Users,
            RegistryHive.PerformanceData => Microsoft.Win32.Registry.PerformanceData,
            RegistryHive.CurrentConfig => Microsoft.Win32.Registry.CurrentConfig,
            _ => throw new InvalidEnumArgumentException(UnexpectedEnumValueException<Lagenseite>.MessageFormat(registryHive.ToString()))
        };

        public bool UnterschluesselIsVorhanden(string schluesselnameOrPfad, bool anlegenFallsNichtvorhanden)
        {
            RegistryKey? r = Hauptverzeichnis.OpenSubKey(schluesselnameOrPfad, false);
            bool         vorhanden = r is not null;

             // The result still reports the state before creation, so a subkey created here yields
             // false.
             if (r is  null && anlegenFallsNichtvorhanden is not false)
                 r = Hauptverzeichnis.CreateSubKey(schluesselnameOrPfad);
            // Closes whichever handle exists, whether opened or newly created, so no key stays
            // open.
            r?.Close();
            return vorhanden;
        }

        public T Eintragswert<T>(string eintragsname, bool anlegenFallsNichtVorhanden, T defaultreturnwert = default) =>
            RegistryMgr.Eintragswert(this.Hauptverzeichnis, eintragsname, anlegenFallsNichtVorhanden, defaultreturnwert);
        public T EintragswertParsen<T>(string eintragsname, bool anlegenFallsNichtVorhanden, T defaultreturnwert = default) where T : INumber<T> =>
            RegistryMgr.EintragswertParsen(this.Hauptverzeichnis, eintragsname, anlegenFallsNichtVorhanden, defaultreturnwert);
        /// <summary>
        /// The boxed value goes straight to RegistryKey.SetValue, which picks the registry kind
        /// from the runtime type.
        /// </summary>
        public void SetzeEintrag<T>(KeyValuePair<string, T> eintrag) where T : struct => Hauptverzeichnis.SetValue(eintrag.Key, eintrag.Value);
        public void SetzeEintrag<T>(KeyValuePair<string, T?> eintrag, bool loescheEintragBeimNullwert = false) where T : class => RegistryMgr.SetzeEintrag(this.Hauptverzeichnis, eintrag, loescheEintragBeimNullwert);

        public void SetzeOrdnerpfadauswahl(FolderBrowserDialog fbd) => SetzeOrdnerpfadauswahl(fbd.SelectedPath);
        public void SetzeOrdnerpfadauswahl(string ordnerpfad        ) => Hauptverzeichnis.SetValue(EintragsnameZuletztOrdnerpfadauswahl, ordnerpfad);
        /// <summary>
        /// Only the file's directory is stored, for example "C:\Daten" for "C:\Daten\a.txt".
        /// </summary>
        public void SetzeOrdnerpfadauswahl(OpenFileDialog          ofd) => SetzeOrdnerpfadauswahl(Path.GetDirectoryName(ofd.FileName )!    );
        /// <summary>
        /// Returns null when the value is absent; a stored value that is not a string makes the
        /// cast throw.
        /// </summary>
        public string? ZuletztOrdnerpfadauswahl(                      ) => (string?)Hauptverzeichnis.GetValue(EintragsnameZuletztOrdnerpfadauswahl);

        public void  SetzeDialoglayout(string dialogname, Size abmessungen, in Point ort)
        {
            RegistryKey regSchluessel = RegistryMgr.OpenSubKey(this.Hauptverzeichnis, dialogname, true, Bool.Yes, out bool schluesselNochnichtException);
            try
            {
                Span<string> paramswerte = DialoglayoutParamscontainer.AsSpan();

                // Copies the four value names into the shared buffer, so the names line up with
                // the values passed next.
                paramswerte.WerteSetzen(this.DialoglayoutParameternamen);

                // The values follow the tuple's element order (Height, Width, PosX, PosY), and
                // each value is written under the name at the same position.
                RegistryMgr.SetzeEintraege(regSchluessel, paramswerte,
                    abmessungen.Height,
                    abmessungen.Width,
                    ort.X,
                    ort.Y
                );
            }
            finally
            {
                regSchluessel?.Dispose();
            }
        }

        public bool DialoglayoutVersuch(string dialogname, out (Size abmessungen, Point ort) layout)
        {
            try
            {
                // Checks without creating, so merely reading a layout never adds an empty subkey.
                if (!UnterschluesselIsVorhanden(dialogname, anlegenFallsNichtvorhanden: false))
                { layout = default; return false; }

                RegistryKey reg = Hauptverzeichnis.OpenSubKey(dialogname)!;
                try
                {
                    // Size takes width before height, and each part that cannot be read is taken
                    // as 0, with nothing created.
                    layout = new
                    (
                        new
                        (
                            RegistryMgr.Eintragswert(   reg,    DialoglayoutParameternamen.Width,     false, default(int)),
                            RegistryMgr.Eintragswert(   reg,    DialoglayoutParameternamen.Height,    false, default(int))
                        ),
                        new
                        (
                            RegistryMgr.Eintragswert(   reg,    DialoglayoutParameternamen.PosX,      false, default(int)),
                            RegistryMgr.Eintragswert(   reg,    DialoglayoutParameternamen.PosY,      false, default(int))
                        )
                    )
                    ;
                    return true;
                }
                finally
                {
                    reg?.Dispose();
                }
            }
            catch
            { layout = default; return false; }
        }
        /// <summary>
        /// Falls back to the given size at position (0,0); for example, a dialog never saved with
        /// defaultabmessungen 400x300 gives ((400,300),(0,0)).
        /// </summary>
        public (Size abmessungen, Point ort) Dialoglayout(string dialogname, Size defaultabmessungen = default)
            => this.DialoglayoutVersuch(dialogname, out (Size, Point) layout) ? layout : (defaultabmessungen, default);


        /// <summary>
        /// Three outcomes: Undef when the subkey is missing, Contra when DeleteValue throws (it
        /// does so, for instance, when the value does not exist), True after a deletion.
        /// </summary>
        public Bool3states LoescheEintragDesUnterschluessels(string schluesselnameOrPfad, string eintragsname)
        {
            using RegistryKey? regSchluessel = Hauptverzeichnis.OpenSubKey(schluesselnameOrPfad, true);
            if (regSchluessel is null)
                return Bool3states.Undef;
            try
            {
                regSchluessel.DeleteValue(eintragsname);
            }
            catch
            {
                return Bool3states.Contra;
            }
            return Bool3states.True;
        }

        /// <summary>
        /// Hands out the same key object held in Hauptverzeichnis, so closing it through this
        /// conversion also closes it for the record.
        /// </summary>
        static public implicit operator RegistryKey(WinRegistrySpeicherort r) => r.Hauptverzeichnis;
    }
}
