/*
 * Drives the REDuction window and its settings dialog to check how carpet files are combined and
 * how imperial settings are stored. Each combine test writes .pxml carpets into a new temporary
 * folder and points the window's last folder at it through the registry. It then sets limits of 50
 * m and 50 kg/m, and clicks Open and then combine on an STA thread while a timer presses OK in
 * every dialog that appears. Results are read back from the Red_PXML subfolder,
 * Combination_report.txt and the static REDteppicheMgr.Teppichdateien. The imperial tests use the
 * same registry key and switch IsImperial back off afterwards.
 */
using System.Runtime.InteropServices;
using System.Windows.Forms;
using BamRED;
using Melmeren;
using Microsoft.Win32;
using Xunit;
using ZalbeVel.Tests.Melmeren;

namespace ZalbeVel.Tests.BamRED;

/// <summary>
/// Combining carpets through the REDuction window's tool bar, as 002 opens it: pick a folder of
/// .pxml files (the folder picker shows the last folder, which is confirmed), then combine.
/// </summary>
[Collection(nameof(Programmzustand))]
public class RedformTests
{
    [Fact]
    public void ZweiLeichteTeppicheWerdenZuEinerREDDateiKombiniert()
    {
        string ordner = NeuerOrdner();
        // Each light carpet has 3 bars of 10 mm, 2 m long, about 3.7 kg. The pair weighs 7.4 kg on
        // 2 m width, about 3.7 kg/m, far below the 50 kg/m limit, so it is combined.
        Teppichdatei(ordner, "T1", 1, 10, 3);
        Teppichdatei(ordner, "T2", 2, 10, 3);

        var dateien = OeffnenUndKombinieren(ordner);

        string red = Assert.Single(Directory.GetFiles(Path.Combine(ordner, "Red_PXML")));
        Assert.All(dateien, d => Assert.Equal(red, d.REDpfad));
        var kombiniert = new REDteppichenzug();
        Assert.True(kombiniert.ReadXMLorTEC(red));
        // 3 bars from each component carpet.
        Assert.Equal(6, kombiniert.Staebe.Count);
        Assert.Equal([1, 2], kombiniert.Komponentteppiche.Select(k => k.LfdNr));
        string bericht = File.ReadAllText(Path.Combine(ordner, "Combination_report.txt"));
        Assert.Contains($"RED file {red}: T1.pxml (Nr 1) + T2.pxml (Nr 2)", bericht);
    }

    [Fact]
    public void ZuSchwereTeppicheBleibenGetrennt()
    {
        string ordner = NeuerOrdner();
        // 12 bars of 20 mm, 2 m long, weigh 59 kg: the pair on 2 m width is over the 50 kg/m set.
        Teppichdatei(ordner, "S1", 1, 20, 12);
        Teppichdatei(ordner, "S2", 2, 20, 12);

        var dateien = OeffnenUndKombinieren(ordner);

        Assert.False(Directory.Exists(Path.Combine(ordner, "Red_PXML")) && Directory.EnumerateFiles(Path.Combine(ordner, "Red_PXML")).Any());
        // No carpet is given a RED path when the pair is refused.
        Assert.All(dateien, d => Assert.Equal("", d.REDpfad));
        string bericht = File.ReadAllText(Path.Combine(ordner, "Combination_report.txt"));
        Assert.Contains("S1.pxml (Nr 1) + S2.pxml (Nr 2): combined weight would be", bericht);
    }

    [Fact]
    public void NichtGeschriebeneREDDateiWirdKeinemTeppichZugeordnet()
    {
        string ordner = NeuerOrdner();
        Teppichdatei(ordner, "T1", 1, 10, 3);
        Teppichdatei(ordner, "T2", 2, 10, 3);
        // The RED file is held open by another program: it can't be written.
        Directory.CreateDirectory(Path.Combine(ordner, "Red_PXML"));
        // FileShare.None keeps the file locked, so writing it fails. The combining must run inside
        // this block, while the lock is held.
        using (File.Open(Path.Combine(ordner, "Red_PXML", "T2-RED.pxml"), FileMode.Create, FileAccess.ReadWrite, FileShare.None))
        {
            var dateien = OeffnenUndKombinieren(ordner);

            Assert.All(dateien, d => Assert.Equal("", d.REDpfad));
        }
        // The report names a RED file only for one that was written.
        Assert.DoesNotContain("RED file", File.ReadAllText(Path.Combine(ordner, "Combination_report.txt")));
    }

    [Fact]
    public void ImperialEingegebeneRollenmasseWirdInKgProMGespeichert()
    {
        // 100 lb/ft are 148.82 kg/m.
        Assert.Equal(149, ImperialGespeichert("MaxMassm", "100"));
    }

    [Fact]
    public void ImperialUnveraendertGespeicherteRollenmasseBleibt()
    {
        // 199 kg/m show as 133.7 lb/ft, within the range's 133.72 lb/ft.
        Assert.Equal(199, ImperialGespeichert("MaxMassm", null, 199));
    }

    [Fact]
    public void ImperialEingegebeneHoechstlaengeWirdInMGespeichert()
    {
        // 100 ft are 30.48 m. The value is stored as text, so it is parsed with the invariant
        // culture.
        Assert.Equal(30.48, double.Parse((string)ImperialGespeichert("MaxLen", "100' 0\""), System.Globalization.CultureInfo.InvariantCulture), 3);
    }

    /// <summary>Enters <paramref name="text"/> into the settings field in imperial mode (or, without a text, stores <paramref name="gespeichert"/> before) and saves; the stored value.</summary>
    private static object ImperialGespeichert(string feld, string text, int gespeichert = 0)
    {
        Programmzustand.Herstellen();
        var kontext = SynchronizationContext.Current;
        using var schluessel = Registry.CurrentUser.CreateSubKey(@"Software\MELMEREN\BamRED");
        try
        {
            // Without a text, the value is stored before LoadFromReg, so the dialog shows it
            // converted to imperial and saves it back unchanged.
            if (text == null)
                schluessel.SetValue(feld, gespeichert);
            using var einstellungen = new Settingsdlg();
            einstellungen.LoadFromReg();
            ((CheckBox)einstellungen.Controls.Find("IsImperial", true)[0]).Checked = true;
            if (text != null)
                einstellungen.Controls.Find(feld, true)[0].Text = text;
            einstellungen.SaveToReg(false);
            return schluessel.GetValue(feld);
        }
        finally
        {
            // Imperial mode is switched back off so later tests read metric values. The settings
            // form leaves a WinForms synchronization context on the thread, so the earlier context
            // is restored.
            schluessel.SetValue("IsImperial", 0);
            SynchronizationContext.SetSynchronizationContext(kontext);
        }
    }

    /// <summary>
    /// The GUID in format N is 32 hex digits, so every call gets its own folder.
    /// </summary>
    private static string NeuerOrdner() => Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "BamRED" + Guid.NewGuid().ToString("N"))).FullName;

    /// <summary>A carpet of <paramref name="anzahl"/> bars 2 m long, 150 apart, written by the suite's PXML writer.</summary>
    private static void Teppichdatei(string ordner, string name, int lfdNr, float dmsr, int anzahl)
    {
        Programmzustand.Herstellen();
        var bauteil = new BauteilDaten("Decke", 240, "D1", MelmerenArten.Plate, new Baubeteiligtenkontaktinfo(""), "Prüfer");
        // Bars lie 150 apart starting at 0. For 3 bars that gives y = 0, 150 and 300, so the
        // length is 150 × (3 − 1) = 300.
        var teppich = new Teppichdaten(4) { Bez = name, LfdNr = lfdNr, NennstabrichtungGR = Hauptrichtung.XSI, Breite = 2000, Laenge = 150 * (anzahl - 1), Stahlguetebez = "B500B" };
        var staebe = Enumerable.Range(0, anzahl).Select(i => new Stab3D(dmsr, new Linie3D(0, 150 * i, 0, 2000, 150 * i, 0), 1, laenge_Buffer: 2000)).ToArray();
        Assert.True(BamPXML.DateiSchreibe(teppich, bauteil, BamGlo.Einstell.AnzahlHelixwindung, staebe,
            new Dateipfad(new Zeichenfolge(Path.Combine(ordner, name + BamPXML.Dateiendung)), false)).IsProblemlos());
    }

    /// <summary>
    /// Limits 50 m and 50 kg/m through the settings dialog; then Open and combine in the window,
    /// message boxes are confirmed with OK.
    /// </summary>
    private static List<Maschinenateibezeichnung> OeffnenUndKombinieren(string ordner)
    {
        // The folder picker opens on this folder, and the timer confirms it.
        using (var schluessel = Registry.CurrentUser.CreateSubKey(@"Software\MELMEREN\BamRED"))
            schluessel.SetValue("lastFolder", ordner);
        Exception fehler = null;
        // The window and its modal dialogs run on their own thread. It is a background thread, so
        // a window that never closes cannot keep the test process alive.
        var ui = new Thread(() =>
        {
            try
            {
                using (var einstellungen = new Settingsdlg())
                {
                    einstellungen.LoadFromReg();
                    einstellungen.Controls.Find("MaxLen", true)[0].Text = "50";
                    einstellungen.Controls.Find("MaxMassm", true)[0].Text = "50";
                    einstellungen.SaveToReg(false);
                }
                using var form = new Redform();
                form.Show();
                // The modal dialogs opened inside PerformClick pump messages, so this timer still
                // ticks every 200 ms on this thread and presses OK in them.
                using var bestaetiger = new System.Windows.Forms.Timer { Interval = 200 };
                bestaetiger.Tick += (_, _) => DialogeBestaetigen();
                bestaetiger.Start();
                var leiste = (ToolStrip)form.Controls["Tstrip"];
                // Open must run first, because it picks the folder that combine works on.
                leiste.Items["Open"].PerformClick();
                leiste.Items["combine"].PerformClick();
            }
            catch (Exception e) { fehler = e; }
        }) { IsBackground = true };
        // WinForms windows and the shell folder picker need a single-threaded apartment.
        ui.SetApartmentState(ApartmentState.STA);
        ui.Start();
        Assert.True(ui.Join(TimeSpan.FromSeconds(120)), "the REDuction window did not finish");
        // An exception on the UI thread is rethrown here as a failed assertion on the test thread.
        Assert.Null(fehler);
        // The list is static state of the manager, read only after the UI thread has finished.
        return REDteppicheMgr.Teppichdateien;
    }

    /// <summary>Presses OK in every dialog the calling thread shows.</summary>
    private static void DialogeBestaetigen()
    {
        EnumThreadWindows(GetCurrentThreadId(), (fenster, _) =>
        {
            var klasse = new System.Text.StringBuilder(16);
            GetClassName(fenster, klasse, klasse.Capacity);
            // #32770 is the window class of standard dialog boxes, which includes message boxes.
            // PostMessage returns without waiting, so the timer tick is not blocked.
            if (klasse.ToString() == "#32770" && IsWindowVisible(fenster)) PostMessage(fenster, 0x0111 /*WM_COMMAND*/, 1 /*IDOK*/, 0);
            // Returning true continues the enumeration to the next window.
            return true;
        }, 0);
    }

    private delegate bool FensterRueckruf(nint fenster, nint parameter);
    [DllImport("user32.dll")] private static extern bool EnumThreadWindows(uint thread, FensterRueckruf rueckruf, nint parameter);
    [DllImport("kernel32.dll")] private static extern uint GetCurrentThreadId();
    /// <summary>
    /// 16 characters hold the dialog class name #32770 with its terminating null.
    /// </summary>
    [DllImport("user32.dll", CharSet = CharSet.Unicode)] private static extern int GetClassName(nint fenster, System.Text.StringBuilder klasse, int laenge);
    [DllImport("user32.dll")] private static extern bool IsWindowVisible(nint fenster);
    [DllImport("user32.dll")] private static extern bool PostMessage(nint fenster, uint nachricht, nint w, nint l);
}
