using System.Security.AccessControl;
using System.Windows.Forms;
using Microsoft.CodeAnalysis;
using Microsoft.Win32;

namespace Melmeren;

public sealed partial class EinsatzmgrObnoRio
{
	internal BamLizenzclient Bamsocket;

	/// <summary> Dieses Feld aktiviert sobald ein Update runtergeladen wurde </summary>
	public readonly EinmaligerSetter<string>
		HeruntergeladenerUpdateordnerpfad;

	public Versionszahl
		EingabeObnoRioVersion;

	public Programdaten
		Progdaten;

	public Sprache
		Sprach;

	/// <summary> Indizez, der die Angabe der Sprache in den Programmargumenten markiert. </summary>
	public BinaryNumSys
		Sprachindexbasis;

	/// <summary> Anzahl aller Sprachen, in denen das Programm laufen kann. Ist wichtig für
	/// BamGlo.AnwendungsprogrammStarten </summary>
	public QuaternaryNumSys
		SprachenAuswahlanzahl;

	/// <param name="dateiversionObnoRio"> Muss von der Datei Thisassembly/ObnoRio-Version.cs stammen. </param>
	/// <param name="sprache"> Der param kann stets weggelassen werden.
	/// Standardmäßig bekommt Sprach die Landessprache. </param>
	/// <param name="sprachenAuswahl"> param kann stets weggelassen werden. Benutzt man BamGlo.AnwendungsprogrammStarten, muss
	/// dieser Feldwert mitgegeben werden. Beim Anwendungsprogrammstart wird die Anzahl der Programmausgaben festgelegt. </param>
	public EinsatzmgrObnoRio(Programdaten anwendung, float dateiversionObnoRio, Optional<(Sprache sprach, BinaryNumSys index)> sprache = default,
		QuaternaryNumSys sprachenAuswahl = QuaternaryNumSys.N2) : this(anwendung, sprache, sprachenAuswahl,
		new Versionszahl(dateiversionObnoRio)
	) { }

	/// <summary> Es wird empfohlen, diesen ctor in jeder Main-Funktion aufzurufen. <para/>
	/// Bsp.: Gibt es eine Update-Datei, so wird diese ausgeführt und das Programm selbst anschließend geschlossen. <br/>
	/// Existiert die Update-Datei nach dem Ende dieser eigenen Ausführung noch weiter, kann man den Fehler im UpdateProzess mitbekommen.
	/// </summary>
	/// <param name="programm">param kann weggelassen werden, wenn das Programm ein Anwendungsprogramm ist.
	/// Ansonsten die Programmeinstellung mit <see cref="BamGlo.Programm_inBamString"/> herausfinden.</param>
	/// <param name="sprache"> param kann weggelassen werden, wenn das Programm ein Anwendungsprogramm ist.
	/// Ansonsten muss die ausgewählte Programmsprache mitgegeben werden. </param>
	/// <param name="sprachenAuswahlanzahl"> Der param kann weggelassen werden, wenn das Programm ein Anwendungsprogramm ist.
	/// Ansonsten muss mitgegeben werden, welche Programmsprache in <paramref name="sprache"/> mitgegeben wurden.
	/// Beim Anwendungsprogrammstart wird die Anzahl der Programmausgaben festgelegt.</param>
	/// <param name="libDateiVersion"> Param kann nur weggelassen werden, falls <paramref name="programm"/> ein Firmenspezifisches
	/// Anwendungsprogramm ist ({AnwendungsEinsatzmgrObnoRio}) oder falls Teil der tatsächlichen Dateiversion der ObnoRio-Dll jener entspricht,
	/// die zur Compilezeit festgelegt wurde.
	/// Andernfalls liest man diese mit <c>using Melmeren;</c><br/>
	/// <code>
	/// //BamGlo - BamgloAnwprgStarten
	/// new EinsatzmgrObnoRio(BinaryNumSys.N0)
	///
	/// //Einsatzmgr
	/// new EinsatzmgrObnoRio(Programdaten.GeladenesProgramm, sprache, sprachenAuswahl);
	///
	/// // Statischer Zugriff:
	/// BamGlo.Einsatzmgr = new EinsatzmgrObnoRio(BinaryNumSys.N0);
	/// float aktuelleBamLIBdateiVersionszahl = Versionszahl.Lesen(BamGlo.Einsatzmgr.Bamsocket.ObnoRio_DateiversionParam);
	/// </code><br/>
	/// </param>
	public EinsatzmgrObnoRio(Programdaten programm, Optional<(Sprache sprach, BinaryNumSys index)> sprache = default,
		QuaternaryNumSys sprachenAuswahlanzahl = QuaternaryNumSys.N2, Versionszahl libDateiVersion = default)
	{
		try
		{
			// The global instance is set first, so BamGlo.Einsatzmgr points to this object even if
			// a later step throws and leaves it only partly set.
			BamGlo.Einsatzmgr = this;
			Progdaten = programm;
			// An invalid version marks a program that is not company-specific; it then uses the
			// library version fixed at build time.
			EingabeObnoRioVersion = libDateiVersion.IsUngueltig() //Falls ungueltig, ist dieses Programm nicht firmenspezifisch.
				? Builddaten.LibraryVersion
				: libDateiVersion;
			Sprachindexbasis = sprache.HasValue ? sprache.Value.index : default;
			SprachenAuswahlanzahl = sprachenAuswahlanzahl;
			Sprach = sprache.HasValue ? sprache.Value.sprach : BamSprache_.CultureInfoSprache();

			Bamsocket = new BamLizenzclient(out var istGefunden);
			// If no licence client is found, the constructor stops here: Loggenwichtigkeitsgrad
			// keeps its default and no update folder is taken over.
			if (!istGefunden) return;
			// This must come before LoggenwichtigkeitsgradLesen, because the registry path is
			// built from Bamsocket.Programdata.Name.
			Bamsocket.Programdata = Progdaten;
			// The logging level is read before the licence dialog is shown, so it is already known
			// while the dialog runs.
			Loggenwichtigkeitsgrad = LoggenwichtigkeitsgradLesen();
			Bamsocket.ShowDialog();

			// The update folder is taken over only when the software is released; otherwise the
			// dialog object stays open for Lizenzgueltigkeit.
			if (!Bamsocket.Softwarefrei)
				return;
			// Without a server reaction the null-conditional yields null, and null is what gets
			// stored.
			HeruntergeladenerUpdateordnerpfad.Wert = Bamsocket.ReaktionNachServerAntwort?.Update.HeruntergeladenerUpdateordnerpfad;
			Bamsocket.Close();
		}
		catch (Exception ex)
		{
			// Any exception is only shown to the user and not rethrown, so the caller always
			// receives an instance, possibly partly initialised.
			MessageBox.Show($"EinsatzmgrObnoRio Constructor.{Environment.NewLine}" + ex.Message, Application.ProductName);
		}
	}

	/// <summary>
	/// Depends on Bamsocket.Programdata, so it may only be called after the constructor has
	/// assigned it; before that, Bamsocket or its Programdata is not yet set.
	/// </summary>
	private string Registrypfad() { return RegistryMgr.PfadCurrentUser(Bamsocket.Programdata.Name); }

	/// <summary> Zum Auslesen, ob die Lizenz für die aktuelle PC-Ausführung gültig ist.
	/// Am Besten vor <see cref="LooperRegistry.Run"/> ausführen, falls kein beim Starten ohne Haupt-Wndw gestartet wird </summary>
	public bool Lizenzgueltigkeit()
	{
		// The dialog is hidden before the result is read, so it does not stay visible while the
		// program goes on.
		Bamsocket.Hide();
		var lizenzgueltigkeit = Bamsocket.Lizenzgueltigkeit;

		SchreibeLog("D", nameof(EinsatzmgrObnoRio), nameof(Lizenzgueltigkeit), $"Lizenzgueltigkeit = {lizenzgueltigkeit.ToStringLower()}");
		return lizenzgueltigkeit;
	}

	/// <param name="winformMsgboxmeldungFallsNicht">
	/// Falls der Parameter nicht ausgefüllt wird, passiert gar nichts, halt auch keine Meldung.
	/// Wenn man die Meldung ausgegeben haben will, kann die Meldung in diesem Param übergeben werden.
	/// </param>
	///<returns> true, falls als Administrator ausgeführt. Wird dieses Programm als Administrator ausgeführt? </returns>
	public static bool AlsAdministratorAusgefuehrt(string? winformMsgboxmeldungFallsNicht = null)
	{
		var ergebnis = Windowsmgr.AlsAdministratorAusgefuehrt();
		// A message box appears only when the process is not elevated and a message text was
		// passed; with null nothing is shown.
		if (!ergebnis && winformMsgboxmeldungFallsNicht != null)
			MessageBox.Show(winformMsgboxmeldungFallsNicht, nameof(AlsAdministratorAusgefuehrt) + '?', MessageBoxButtons.OK,
				MessageBoxIcon.Information);
		return ergebnis;
	}

	/// <summary> Falls Null, so verwendet das Programm noch die altertümliche Fallunterscheidung nach
	/// <see cref="BamTxT.Loggeinstellung"/>.
	/// Kann auch als <see cref="bool"/> interpretiert werden.
	/// Gibt an wie wichtig es ist, dass ein Log geschrieben wird / geschrieben werden soll.<br/>
	/// Das Programm selbst muss diesen Wert auslesen und Loggvorgänge danach ausrichten.<br/>
	/// <i>Anm.: Der Wert sollte nicht wahlweise abgefragt werden.</i></summary>
	///<remarks> Diese Eigenschaft kann per <see cref="LoggenUmschalten"/> verändert werden.
	/// Die Speicherung passiert in der Registry. </remarks>
	internal TernaryNumSys Loggenwichtigkeitsgrad { get; private set; }

	/// <summary> Schaltwert gibt abhängig davon an, wie wichtig ein Log sei oder wie sehr es einsparbar ist.
	/// Der Programmierer muss selbst auf diesen Wert reagieren, indem er
	/// {z.B: if(Loggen) SchreibeAktuellesLog();} schreibt. </summary>
	// ReSharper disable once UnusedMethodReturnValue.Global
	public bool LoggenUmschalten(TernaryNumSys zielSchaltzustand)
	{
		try
		{
			var pfadString = Registrypfad();

			// The key is opened writable; if it is missing, it is created with the client's
			// registry security, and the rights are then set explicitly.
			var reg = Registry.CurrentUser.OpenSubKey(pfadString, true);
			if (reg == null)
			{
				reg = Registry.CurrentUser.CreateSubKey(pfadString, RegistryKeyPermissionCheck.Default,
					Bamsocket.RegistrySicherheit);
				RegistryMgr.SetSecurity(reg, RegistryMgr.RegistryRechte(out var inheritanceFlags), inheritanceFlags); //Im CurrentUser Key brauch keine Sicherheit, aber beim Create immer...
			}

			// The level is stored as text under the value name "Debug" in the per-user key of the
			// program.
			reg.SetValue("Debug", ((byte) zielSchaltzustand).ToString(), RegistryValueKind.String);
			reg.Dispose();
			// The property changes only after the registry write has succeeded; on any exception
			// the method returns false and the old level stays.
			Loggenwichtigkeitsgrad = zielSchaltzustand;

			return true;
		}
		catch { return false; }
	}

	private TernaryNumSys LoggenwichtigkeitsgradLesen()
	{
		var reg = Registry.CurrentUser.OpenSubKey(Registrypfad());
		// N0 is the result whenever the key is missing or "Debug" does not parse as a byte, e.g.
		// "abc" or "300".
		var logge = TernaryNumSys.N0;
		if (reg != null && byte.TryParse(reg.GetValue("Debug")
		                                    ?.ToString(), out var ergebnis2))
		{
			logge = (TernaryNumSys) ergebnis2;
			reg.Dispose();
		}

		return logge;
	}

	/// <param name="r"> Z.B: r = new StreamReader(System.Diagnostics.Process.GetCurrentProcess().StandardOutput.BaseStream); </param>
	public static void SchreibeLogInKonsole(StreamReader r)
	{
		// Reads until the end of the stream, so this blocks until the writer closes it.
		while (r.ReadLine() is { } zeile)
			Console.WriteLine(zeile);
	}

	/// <summary>Öffnet z.B: mit <see cref="DateiFunktionen.Txt"/> die Datei. <br/> Der Pfad ist vorgegeben aus <see cref="BamGlo.Anwendungsordnerpfad"/> zusammengesetzt.</summary>
	public static string Loggenpfad { get; } = SystempfadMgr.JoinToFilepath(BamGlo.Anwendungsordnerpfad, "Log".AsSpan(),
		".txt".AsSpan());
}
