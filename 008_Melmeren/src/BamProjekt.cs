/*
 * Holds one project's data (contacts, bar diameters, norm, steel and naming) and reads it from the
 * fixed-width BAMe.prj layout. The constructors seed the values from the global presets in
 * BamGlo.Einstell, and DateiLies then overwrites them field by field while a single offset walks
 * through the file. That one offset serves both the Latin-1 text and the raw byte array. Setting
 * NormIndex keeps Baunorm in step, and a successful read remembers the folder so that later reads
 * can omit the path.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.IO.Compression;
using static System.BitConverter;
using static System.MemoryExtensions;
using static System.Environment;

namespace Melmeren;

public sealed class BamProjekt : IProjekt
{
	/// <summary>
	/// Backing field for NormIndex; writing it directly would skip the Baunorm refresh in the
	/// setter.
	/// </summary>
	Norm qo; // Privat um NormIndex im Setter mit zu initialisieren zulassen.
	internal string Ringbez;
	public Lagen<Zeichenfolge> BenutzerEinbaubezeichnungen { get; set; } = new(Teppichbezeichnung.DefaultSuffixEinbaulagenbezeichnung);
	/// <summary>Version des Programms in dem die letzte Änderung passierte
	/// <para/><item>6.3 für Melmeren V6</item></summary>
	public float Version;
	public string? Ordnerpfad;
	public const char Dateinamenkomponententrenner = '_';
	public const string DateinamenkomponententrennerStr = "_";
	public const string Dateiname = "BAMe.prj";
	/// <summary>Beispiel: ".\Teppich_1_75*\A\"
	/// <para/>.\: 1, Teppich_1_75*: 2, A\: 3</summary>
	public const byte MaschinendateiverzeichnistiefeZalbeVel = 3;
	public const byte MaxBezeichnungslaengeVB6 = 30;
	public const byte MaxVollnamenlaengeVB6 = 40;

	public BamProjekt(Bool3states imperial = Bool3states.Undef)
	{
		Addresses = new("");
		if (imperial != Bool3states.Undef) Imperialeinheiten = imperial.IsTrue();
		// Presets are created on demand because the copies below read from them.
		if (BamGlo.Einstell == null) BamGlo.Einstell = new BamVoreinstellungen();
		for (int i = 0; i < Addresses.Length; i++) Addresses[i] = BamGlo.Einstell.Addresses[i].Clone();
		// Always at least 15 slots; when the presets hold fewer diameters, the remaining slots
		// stay 0.
		float[] dms2 = new float[Math.Max(15, BamGlo.Einstell.Stabdmsrn.Count)];
		BamGlo.Einstell.Stabdmsrn.CopyTo(dms2);
		Stabdmsrn = dms2.AsReadOnlyArray();
		Rollenstuetzkorb = BamGlo.Einstell.Rollenstuetzkorb();
		Ringbez = BamGlo.Einstell.SpiralformBez;
		Stahlbez = BamGlo.Einstell.Stahlguetebez;
	}

	public BamProjekt(string projektdateipfad, Bool3states imperial = Bool3states.Undef) : this(imperial)
	{
		BamGlo.Einsatzmgr.SchreibeLog("D", nameof(BamProjekt), "Constructor", DatumZeit.JetztDE());
		// Values from the file replace the preset defaults set by the chained constructor; the
		// report DateiLies returns is dropped here, and its log entries record any failure.
		DateiLies(projektdateipfad);
	}

	/// <summary>
	/// Unlike the parameterless constructor, this one does not create BamGlo.Einstell, so the
	/// presets must already exist. Diameters start as 15 zeros, and Ringbez and Stahlbez stay
	/// unset.
	/// </summary>
	public BamProjekt(Baubeteiligtenkontaktinfo addresse, float rollenstuetzkorbdmsr, Bool3states imperial = Bool3states.Undef)
	{
		Addresses = addresse;
		Stabdmsrn = new float[15].AsReadOnlyArray();
		Rollenstuetzkorb = BamGlo.Einstell.Rollenstuetzkorb(rollenstuetzkorbdmsr);
		if (imperial != Bool3states.Undef) Imperialeinheiten = imperial.IsTrue();
	}

	/// <summary>
	/// Marked obsolete as an error, so any call to this constructor fails to compile.
	/// </summary>
	[Obsolete("Constructor with address array is deprecated", true)]
	internal BamProjekt(Kontaktdaten[] addresse, float ringDs)
	{
		Addresses = new(addresse[0], addresse[1], addresse[2], addresse[3]);
		Stabdmsrn = new float[15].AsReadOnlyArray();
		Rollenstuetzkorb = BamGlo.Einstell.Rollenstuetzkorb();
	}

	public Baubeteiligtenkontaktinfo Addresses { get; set; }
	public ReadOnlyArray<float> Stabdmsrn { get; set; }
	public Norm NormIndex
	{
		get => qo;
		set
		{
			qo = value;
			// Baunorm is rebuilt only when the norm code changes, so setting the same value again
			// keeps the existing Baunorm instance.
			if (Baunorm == null || Baunorm.Code != qo) Baunorm = ABaunorm.New(qo);
		}
	}

	public ABaunorm Baunorm { get; private set; }

	public BamRollenstuetzteil Rollenstuetzkorb { get; set; }

	public static float Stahldichte => 7850;
	public string? Stahlbez { get; set; }
	public string? Bez { get; set; }
	public string? Vollname { get; set; }
	public bool Imperialeinheiten { get; set; }
	/// <summary>absolut in mm</summary>
	public double StabpositionLaengentoleranz { get; set; }
	public bool BenutzerEinbaubezeichnungIsPraefix { get; set; }

	/// <summary>
	/// Joins the trimmed Bez and Vollname with an underscore and adds the extension of Dateiname,
	/// e.g. " A1 " and "Hall" give "A1_Hall.prj". A null part becomes empty because AsSpan returns
	/// an empty span for null.
	/// </summary>
	internal string Projektdateiname() => $"{Bez.AsSpan().Trim()}{Dateinamenkomponententrenner}{Vollname.AsSpan().Trim()}{Dateiname[Dateiname.IndexOf('.')..]}";

	internal string Basisdateiname() => $"{Bez.AsSpan().Trim()}{Dateinamenkomponententrenner}{Vollname.AsSpan().Trim()}";

	public Aufgabenbericht DateiLies(string? dateiPfad = null, Bool3states imperial = Bool3states.Undef)
	{
		Aufgabenbericht ausgang = Aufgabenbericht.Vollerfolgsbericht;
		if (imperial != Bool3states.Undef) Imperialeinheiten = imperial.IsTrue();
		try
		{
			// Without a path, the file is looked up as BAMe.prj in the folder of the last
			// successful read; with neither, an error report is returned at once.
			if (dateiPfad.IsNullOrEmpty())
			{
				if (Ordnerpfad == null)
				{
					ausgang.Text = BamSprache.DateiNichtGefunden(string.Empty);
					ausgang.Fall.Item1 = Angelegenheitstand.Fehler;
					return ausgang;
				}

				dateiPfad = Path.Combine(Ordnerpfad, Dateiname);
			}

			if (File.Exists(dateiPfad))
			{
				// Latin-1 turns each byte into exactly one char, so char positions in bam equal
				// byte positions in bamBytes and one offset serves both.
				byte[] bamBytes = File.ReadAllBytes(dateiPfad);
				string bam = Encoding.Latin1.GetString(bamBytes);
				int zeiger = 0;
				// Each contact takes eight 60-char fields, 480 chars in all: Name1 at +0, Name2 at
				// +60, Strasse at +120, PLZ and Ort at +180, Land at +240, Telefon at +300, Fax at
				// +360 and Email at +420.
				const byte adressenzeilensatzlaenge = 60;
				for (int i = 0; i < Addresses.Length; i++)
				{
					(Addresses[i] = new("") { Name1 = bam.Substring(zeiger, adressenzeilensatzlaenge).Trim() }).Name2 = bam.Substring(zeiger += adressenzeilensatzlaenge, adressenzeilensatzlaenge).Trim();
					Kontaktdaten kontakt = Addresses[i];
					kontakt.Strasse = bam.Substring((zeiger += adressenzeilensatzlaenge), adressenzeilensatzlaenge).Trim();
					(kontakt.PLZ, kontakt.Ort) = Kontaktdaten.SplitPlzOrt(bam.Substring((zeiger += adressenzeilensatzlaenge), adressenzeilensatzlaenge).Trim(), ' ');
					kontakt.Land = bam.Substring(zeiger += adressenzeilensatzlaenge, adressenzeilensatzlaenge).Trim();
					kontakt.Telefon = bam.Substring(zeiger += adressenzeilensatzlaenge, adressenzeilensatzlaenge).Trim();
					kontakt.Fax = bam.Substring(zeiger += adressenzeilensatzlaenge, adressenzeilensatzlaenge).Trim();
					kontakt.Email = bam.Substring(zeiger += adressenzeilensatzlaenge, adressenzeilensatzlaenge).Trim();
					// Steps past Email so that the next contact starts 480 chars after this one.
					zeiger += adressenzeilensatzlaenge;
				}

				// Fifteen 4-byte floats, 60 bytes in all, follow the contacts.
				float[] floats = new float[15];
				byte lengthByteFloat2Chars = 4;
				for (int i = 0; i < floats.Length; i++)
				{
					// Each float is stored as 4 raw bytes that are converted with
					// BitConverter; the result depends on the
					// byte order of the machine.
					floats[i] = ToSingle(bamBytes, zeiger);
					zeiger += lengthByteFloat2Chars;
				}

				Stabdmsrn = floats.AsReadOnlyArray();
				// Fifteen 2-byte shorts, 30 bytes in all; reading them moves the offset to where
				// the norm code starts.
				short[] shorts = new short[15];
				byte lengthByteShort1Chars = 2;
				for (int i = 0; i < shorts.Length; i++)
				{
					shorts[i] = ToInt16(bamBytes, zeiger);
					zeiger += lengthByteShort1Chars;
				}

				{
					// Assigning through the property also rebuilds Baunorm.
					NormIndex = (Norm)ToInt16(bamBytes, zeiger);
					zeiger += 2;
				}
				const short lengthChar = 15;
				Ringbez = bam.AsSpan(zeiger, lengthChar).Trim().ToString();
				zeiger += lengthChar;
				float rollenstuetzkorbdmsrn, rollenstuetzkorbstablaenge;
				{
					rollenstuetzkorbdmsrn = ToSingle(bamBytes, zeiger);
					zeiger += lengthByteFloat2Chars;
				}
				{
					rollenstuetzkorbstablaenge = ToSingle(bamBytes, zeiger);
					zeiger += lengthByteFloat2Chars;
				}
				// The winding count comes from the presets, not from the file.
				Rollenstuetzkorb = new BamRollenstuetzteil(new(rollenstuetzkorbdmsrn), new(rollenstuetzkorbstablaenge), BamGlo.Einstell.AnzahlHelixwindung);
				{
					var tmp4Bytes = Encoding.Default.GetBytes(bam.Substring(zeiger, lengthByteFloat2Chars).Trim());
					// Four more chars are passed over before the steel grade.
					zeiger += lengthByteFloat2Chars;
				}
				// The widths 30 and 40 below match MaxBezeichnungslaengeVB6 and
				// MaxVollnamenlaengeVB6.
				const byte stahlguetezeichenzahl = 10;
				Stahlbez = bam.AsSpan(zeiger, stahlguetezeichenzahl).Trim().ToString();
				zeiger += stahlguetezeichenzahl;
				const byte bezeichnungzeichenzahl = 30;
				Bez = bam.AsSpan(zeiger, bezeichnungzeichenzahl).Trim().ToString();
				zeiger += bezeichnungzeichenzahl;
				const byte vollnamenzeichenzahl = 40;
				Vollname = bam.AsSpan(zeiger, vollnamenzeichenzahl).Trim().ToString();
				zeiger += vollnamenzeichenzahl;
				int versionbytezeichenzahl = lengthByteShort1Chars * 5;
				string tmp10ByteStr = bam.AsSpan(zeiger, versionbytezeichenzahl).Trim().ToString();
				zeiger += versionbytezeichenzahl;
				// A version field that is not a plain integer leaves Version at its previous
				// value.
				if (short.TryParse(tmp10ByteStr, out short tmpshrt)) Version = tmpshrt;
				// All-zero diameters fall back to a copy of the preset diameters; the report text
				// tells the caller so, while the report's state is left unchanged.
				if (Stabdmsrn.Sum() == 0)
				{
					ausgang.Text = "Keine Durchmesser im Projekt gefunden! Nehme Durchmesser aus Voreinstellungen";
					string auftrag = $"Dateiname {Ordnerpfad}{Dateiname}. " + ausgang.Text;
					BamGlo.Einsatzmgr.SchreibeLog("F", nameof(BamProjekt), nameof(DateiLies), auftrag);
					BamGlo.Einsatzmgr.SchreibeLog("F", nameof(BamProjekt), nameof(DateiLies), "Pfad Voreinstellungen: " + BamGlo.Einstell.Dateipfad);
					Stabdmsrn = Rundstahlmasz.DmsrnKopierenAus(BamGlo.Einstell.Stabdmsrn).AsReadOnlyArray();
				}
				// The folder is set only after a successful read, so that DateiLies() without a
				// path reopens the same folder.
				Ordnerpfad = SystempfadMgr.GetDirectoryPath(dateiPfad);
				BamGlo.Einsatzmgr.SchreibeLog("D", nameof(BamProjekt), nameof(DateiLies), $"Erfolgreich. Dateiname {dateiPfad}");
			}
			else
			{
				ausgang.Text = BamSprache.DateiNichtGefunden(string.Empty);
				ausgang.Fall.Item1 = Angelegenheitstand.Fehler;
				BamGlo.Einsatzmgr.SchreibeLog("F", nameof(BamProjekt), nameof(DateiLies), ausgang.Text);
			}
		}
		catch (Exception e)
		{
			// A file shorter than the layout throws from Substring, AsSpan or ToSingle and ends up
			// here; fields read before that point keep their new values.
			ausgang.Text = e.Message;
			ausgang.Fall.Item1 = Angelegenheitstand.Ausnahmefehler;
			BamGlo.Einsatzmgr.SchreibeLog("F", nameof(BamProjekt), nameof(DateiLies), e.Message);
		}
		return ausgang;
	}

	/// <summary>
	/// True only for a length that was entered explicitly, not computed, and is greater than 0.
	/// </summary>
	public bool SpirallaengeNachAngabe => Rollenstuetzkorb.Stablaengenangabe is { NachBerechnung: false, Wert: > 0 };
	/// <summary>
	/// Tolerance comparer in mm; the inch variant below scales the same value by the mm-to-inch
	/// factor.
	/// </summary>
	public CircaGleichheit<double, double> StabpositionLaengentoleranzGR() => CircaGleichheit<double, double>.Zahlrechner(StabpositionLaengentoleranz);
	/// <summary>Zoll</summary>
	public CircaGleichheit<double, double> StabpositionLaengentoleranzZollGR() => CircaGleichheit<double, double>.Zahlrechner(StabpositionLaengentoleranz * Einheiten.FactorMmToIn);
}
