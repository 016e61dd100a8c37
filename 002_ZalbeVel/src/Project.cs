/*
 * Holds the project-wide settings stored in the project XML file: unit system, design code, steel
 * grade, bar diameters, roller support cage data, band offset, contact addresses and user layer
 * labels. ReadFile restores them and SaveFields writes them back. Static helpers check, copy and
 * rename project folders and keep the separate BAMe.prj file in step through BamGlo.Projekt.
 * Several members read or change shared global state (Gl.AktuellesProjekt, BamGlo.Projekt, the
 * BaumansichtMgr tree), so the order of calls matters. Unit switches convert the stored bar
 * diameters between metric and imperial values.
 */
using Melmeren;
using System.Windows.Forms;
using System.Xml;
using VDF = MiviTro.Professional.vdPrimaries.vdFigure;
using MiviTro.Professional.vdObjects;
using System.Collections.Frozen;
using static ZalbeVel.Project.XmlAttributnamen;
using System.Runtime.InteropServices;
using MiviTro.Professional.vdCollections;
using OneOf;
using System.ComponentModel.DataAnnotations;

namespace ZalbeVel
{
	public sealed partial class Project : XmlFormGeneric, IProjekt
	{
		static Project()
		{
			// The static list holds only the project XML file name and is passed to Backup.CopyAll
			// when a project folder is copied.
			Dateinamenarray = new string[] { DateinameXML };
		}

		public Norm NormIndex
		{
			get => mp;
			set
			{
				mp = value;
				// Baunorm is rebuilt only when it is missing or its Code differs, so assigning the
				// same norm again keeps the existing instance. ReadFile sets NormIndex before its
				// diameter fallback, which reads Baunorm.Dmsrn.
				if (Baunorm == null || Baunorm.Code != mp)
				{
					Baunorm = ABaunorm.New(mp);
				}
			}
		}

		public bool Imperialeinheiten
		{
			get
			{
				return _imperialeinheiten;
			}
			set
			{
				_imperialeinheiten = value;
				// The value is mirrored into the global BamProjekt only for the current project
				// and only when that global exists, so setting it on other instances, such as one
				// opened for a copy, leaves the global alone.
				if (this == Gl.AktuellesProjekt && BamGlo.Projekt != null)
				{
					BamGlo.Projekt.Imperialeinheiten = value;
				}
			}
		}

        public void SetInvalid()
		{
			// The flag is cleared again only when ReadFile gets past the Rf node.
			DateiNeuLesen = true;
		}

		/// <returns>Datei für aktuelles <see cref="Project"/> sollte neu gelesen werden</returns>
		public bool DateiSollteNeuGelesen()
		{
			return DateiNeuLesen;
		}

		/// <summary>
		/// Create empty <c>directory</c> depending on <paramref name="createDefaultFolder"/>
		/// </summary>
		public Project(string bez, bool createDefaultFolder = true) : this()
		{
			// The default folder is created only when the storage name initialises successfully
			// and the caller asked for it.
			if (DefaultDatenspeicherortsnamenInitialisierungOK(bez, true) && createDefaultFolder)
			{
				ErzeugeDefaultOrdner(out _);
			}
		}

		/// <inheritdoc cref="Project.Project(string, bool)"/>
		public Project(TreeNode dateipfadquelle) : this((dateipfadquelle ?? BaumansichtMgr.Projektknoten()).Tag.ToString().ToZeichenfolge(), false)
		{
		}

		#region IO
		public override (FileMgmtErrorCode resultcode, XmlDocument doc) ReadFile(string xmlfile)
		{
			(FileMgmtErrorCode returncode, XmlDocument doc) tuple = base.ReadFile(xmlfile);
			// When the base read fails, the tuple is returned unchanged and none of the fields
			// below are touched.
			if (tuple.returncode != FileMgmtErrorCode.None)
			{
				return tuple;
			}

			XmlDocument doc = tuple.doc;
			// Sentinel that marks a missing "mindist" attribute, so the machine default can be
			// used in its place.
			const int invalidValue = -32400;

			XmlNode globsKnoten = doc.Nachkommensuche("globs");
			// The unit system is read first because the diameter fallback and the band offset
			// default below both depend on it.
			Imperialeinheiten = XmlMgr.ReadBool(globsKnoten, "imperial", false);

			// A label object is created only when none exists, so labels already held are refilled
			// rather than replaced.
			BenutzerEinbaubezeichnungen ??= new(Teppichbezeichnung.DefaultSuffixEinbaulagenbezeichnung);
			PreSettings.Setzen(BenutzerEinbaubezeichnungen, globsKnoten, out bool praefix);
			BenutzerEinbaubezeichnungIsPraefix = praefix;

			XmlNode upper = doc.Nachkommensuche("Rf");
			if (upper == null)
			{
				// If Rf is missing, the globs values above have already been applied, while the
				// norm, diameters, addresses and offset keep their previous values and
				// DateiNeuLesen stays set.
				tuple.returncode = FileMgmtErrorCode.XmlNodeNotFound;
				return tuple;
			}

			// The attribute is read as int and narrowed to byte before the enum cast. A missing
			// attribute gives norm 0.
			NormIndex = (Norm)(byte)XmlMgr.ReadAttributenummer<int>(upper, "norm", 0);
			Stahlbez = readStahlbezeichnung(upper);

			// Missing attributes default to auto spiral length on, length 0 and 2 roller turns.
			Rollenstuetzkorb = new BamRollenstuetzteil(
				XmlMgr.ReadRebar(upper, "rdiam", default(Rundstahlmasz)),
				new Zahlwertangabe<float>(XmlMgr.ReadBool(upper, "autoSpiralLen", true), XmlMgr.ReadAttributezahl<float>(upper, "length", 0f)),
				XmlMgr.ReadAttributezahl<float>(upper, "rollerTurns", 2f)
				);

			StabpositionLaengentoleranz = XmlMgr.ReadAttributezahl(upper, "nbrLenTolerance", defultreturnwert: 0d);

			Stabdmsrn = XmlMgr.WerteIndizierterAttributreihenfolge<float>(doc, "diams", "v").AsReadOnlyArray();
			// When the file lists no diameters, the list becomes the norm's first diameter alone.
			// In imperial mode it is first converted through
			// Rundstahlmasz.StandardformatUmgekehrt.
			if (Stabdmsrn.IsNullOrEmpty())
			{
				float p = Baunorm.Dmsrn[0];
				if (Imperialeinheiten)
				{
					Rundstahlmasz stab = new(p);
					p = stab.StandardformatUmgekehrt().Dmsr;
				}

				Stabdmsrn = new float[] { p }.AsReadOnlyArray();
			}

			DateiNeuLesen = false;
			Addresses = ObnoRio_.BaubeteiligtenkontaktdatenLesen(doc);
			// Unless read planner data is to be kept, the planner entry is overwritten with the
			// preset planner.
			if (!GelesenePlannerkontaktdatenBehalten)
			{
				Addresses.Planner = PreSettings.Adresses.Planner;
			}

			XmlNode bamProjektknoten = doc.Nachkommensuche("Melmeren");
			Stabendebandoffset = XmlMgr.ReadAttributezahl<float>(bamProjektknoten, "mindist", invalidValue);
			if (Stabendebandoffset == invalidValue)
			{
				// Used when "mindist" is absent, because the attribute read then returns the
				// sentinel.
				Stabendebandoffset = BamMaschinendaten.DefaultBandoffsetVomStabende(Imperialeinheiten, 2);
			}

			return tuple;

			static string readStahlbezeichnung(XmlNode rfKnoten)
			{
				return rfKnoten.GetAttributwert("qual");
			}
		}

		/// <returns><see cref="FileMgmtErrorCode.None"/></returns>
		public override FileMgmtErrorCode SaveFields(XmlDocument doc)
		{
			// Writes the reinforcement settings into the Rf node, creating it if needed. Numbers
			// use the EN format so that ReadFile can parse them back.
			void Bewehrungsknoten(XmlDocument i)
			{
				XmlNode rfKnoten = i.Root().Unterknotensuche("Rf", true);
				rfKnoten.SetOrCreateAppendAttribute("norm", ((byte)NormIndex).ToString());
				rfKnoten.SetOrCreateAppendAttribute("qual", Stahlbez);

				rfKnoten.SetOrCreateAppendAttribute("length", Zahlen_.ToStringEN(Rollenstuetzkorb.Stablaengenangabe.Wert));
				rfKnoten.SetOrCreateAppendAttribute("rdiam", Rollenstuetzkorb.Stabdmsr.ToString());
				rfKnoten.SetOrCreateAppendAttribute("autoSpiralLen", Rollenstuetzkorb.Stablaengenangabe.NachBerechnung.ToBinaryNumStr());
				rfKnoten.SetOrCreateAppendAttribute("rollerTurns", Zahlen_.ToStringEN(Rollenstuetzkorb.Windungszahl));

				rfKnoten.SetOrCreateAppendAttribute("nbrLenTolerance", Zahlen_.ToStringEN(StabpositionLaengentoleranz));
			}

			// With no list set, the full default list for the unit system is saved. ReadFile's
			// fallback yields a single diameter instead.
			Stabdmsrn ??= (Imperialeinheiten ? Rundstahlmasz.DmsrnAstm : Baunorm.Dmsrn);
			doc.AttributreihenfolgeNeusetzen("diams", "v", Stabdmsrn.AsSpan());

			Addresses.ToXmlAttributes(doc);
			Bewehrungsknoten(doc);
			doc.SchreibAttribut("Melmeren", "mindist", Stabendebandoffset.ToStringEN());

			//globs
			doc.StammelementCreateAppendAttribute("globs", "imperial", Imperialeinheiten.ToBinaryNumStr(), out XmlNode globsKnoten);
			// The globs node returned by the call above receives the user layer labels and their
			// prefix flag.
			PreSettings.SchreibeAlsAttributIn(BenutzerEinbaubezeichnungen, globsKnoten, BenutzerEinbaubezeichnungIsPraefix);

			return FileMgmtErrorCode.None;
		}

		/// <summary>
		/// Compares the file's "cadvers" with the running build's major/minor version, shows a
		/// warning and returns false when they don't fit.
		/// </summary>
		internal static bool CadVersionCheckOk(XmlDocument doc)
		{
			XmlNode g = doc.Nachkommensuche("globs");
			Versionszahl fileCadVers = g == null ? Versionszahl.DefaultUngueltig() : new(versionZahl: XmlMgr.ReadAttributezahl<float>(g, "cadvers", float.NaN));
			Versionszahl aktuellVersion = Build.Info.Hauptnebenversion;

			// Because && binds tighter than ||, an invalid file version warns on its own,
			// including a missing globs node or cadvers attribute. Otherwise it warns only when
			// the major digits differ and the pair of file and current digit fails
			// IsInDerReihenfolge against 5, 6, 7.
			if (fileCadVers.IsUngueltig() || fileCadVers.HauptZiffer != aktuellVersion.HauptZiffer
				&& !new ValueTuple<int, int>(fileCadVers.HauptZiffer, aktuellVersion.HauptZiffer).IsInDerReihenfolge([5, 6, 7])
				)
			{
				_ = MessageBox.Show(BamSprache.Uebersetzung(1502, "Möglicherweise wurde dieses Projekt bereits mit anderer ZalbeVel Version bearbeitet. Bevor Sie fortfahren, wird es empfohlen, das Projekt zu sichern: z.B. den Projektordner in einer Zipdatei verpacken.") + "!", "ZalbeVel Version", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return false;
			}

			return true;
		}

		#endregion IO

		#region Bezogen auf aktuelles Projekt

		/// <returns><see cref="Project.Imperialeinheiten"/></returns>
		internal bool UsingImperialSystem()
		{
			return Imperialeinheiten;
		}
		internal Rundstahlmasz DefaultBetonstab()
		{
			// The norm's default index is passed through Kontrolliert with the list length.
			// Without a Baunorm, index 0 is used, so Stabdmsrn must not be empty.
			return new(Stabdmsrn[Baunorm?.DefaultStabdmsrIndex.Kontrolliert(Stabdmsrn.Count) ?? 0]);
		}

		/// <summary>
		/// dS	:	alle Stabdurchmesser, welche bei 
		/// <br/>Attribute 'v' deren   jeweilige   Ziffer
		/// <br/>des   Melmeren - Masses (Rn) 
		/// <br/>darstellen.
		/// <see cref="Project.Stabdmsrn"/>
		/// </summary>
		/// <param name="sizeTypeMark"><c>'#'</c> für Imperialeinheitensystem, bzw. <c>'Ø'</c> sonst</param>
		/// <param name="bezeichnungen">mit dem gewünschten Einheitensystem zu bestücken</param>
		internal void RebarSizeLabelNumbers(out char sizeTypeMark, ref Span<byte> bezeichnungen)
		{
			// The span is replaced only when too short. A longer caller buffer keeps its extra
			// trailing entries unchanged.
			if (bezeichnungen.Length < Stabdmsrn.Count)
			{
				bezeichnungen = new byte[Stabdmsrn.Count];
			}

			if (UsingImperialSystem())
			{
				sizeTypeMark = '#';
				for (int i = 0; i < Stabdmsrn.Count; i++)
				{
					bezeichnungen[i] = Rundstahlmasz.FindImperialBarNrOf(Stabdmsrn[i]);
				}
			}
			else
			{
				sizeTypeMark = 'Ø';
				for (int i = 0; i < Stabdmsrn.Count; i++)
				{
					// Metric labels truncate the stored float to a byte, e.g. 12f gives 12.
					bezeichnungen[i] = (byte)Stabdmsrn[i];
				}
			}
		}

		internal string[] NominalSpiralRebarSizesStr()
		{
			return CollectionExts.EachItemToString(BamRollenstuetzteil.Stabdmsrn(UsingImperialSystem()));
		}

		public void ResetStabdmsrNach(Bool3states imperialsystem = Bool3states.unentschieden)
		{
			// Only Bool3states.wahr selects imperial. Both the default unentschieden and falsch
			// convert to metric.
			Stabdmsrn = ResetStabdmsrNachEinheitensystem(Stabdmsrn, imperialsystem == Bool3states.wahr);
		}

		public static ReadOnlyArray<float> ResetStabdmsrNachEinheitensystem(ReadOnlyArray<float> stabdmsrn, bool imperialsystem)
		{
			// ReadOnlyArray is not writable, so the values are copied into a plain array,
			// converted in place and wrapped again.
			float[] dmsrnVeraenderbar = stabdmsrn.ToArray(); // InvariantArray waer zu viel verlangt
			ResetStabdmsrNachEinheitensystem(dmsrnVeraenderbar.AsSpan(), imperialsystem);
			return dmsrnVeraenderbar.AsReadOnlyArray();
		}

		/// <param name="zielIsImperialsystem"><c>true</c> Imperialmaßeinheiten, oder <c>false</c> SI-Einheiten</param>
		public static void ResetStabdmsrNachEinheitensystem(Span<float> dmsrn, bool zielIsImperialsystem)
		{
			// Entries already in the target system fail the Is…BarDiameter test and stay
			// unchanged. Metric diameters are cast to byte before the imperial lookup.
			if (zielIsImperialsystem)
			{
				for (var i = 0; i < dmsrn.Length; i++)
				{
					if (Rundstahlmasz.IsMetricBarDiameter(dmsrn[i]))
					{
						dmsrn[i] = Rundstahlmasz.FindImperialEquivOf((byte)dmsrn[i]);
					}
				}			
			}
			else
			{
				for (var i = 0; i < dmsrn.Length; i++)
				{
					if (Rundstahlmasz.IsImperialBarDiameter(dmsrn[i]))
					{
						dmsrn[i] = Rundstahlmasz.FindMetricEquivOf(dmsrn[i]);
					}
				}
			}
		}

		internal static bool ProjektordnerKopieren(string neueBez, string neuerVollname)
		{
			// The user picks the source project folder. Cancelling gives an empty path and the
			// method returns false.
			string sourcedir = WinExplorer.BenutzerOrdnerpfadauswahl(SprachenMgr.Projekt());

			string caption = BamSprache.Uebersetzung(1509, "Projekt kopieren");
			if (string.IsNullOrEmpty(sourcedir))
			{
				return false;
			}

			// The source only needs the project XML file; BAMe.prj is not checked here.
			if (!IsGueltigerProjektordner(sourcedir, false))
			{
				MsgBox.Inform(BamSprache.Uebersetzung(333, "Projekt") + " " + BamSprache.Uebersetzung(616, "nicht gefunden. Bitte Eingabe ändern!"), caption);
				return false;
			}

			string dirname = XmlFormGeneric.ErstelleOrdnername(neueBez, true, neuerVollname);
			// The copy goes under the configured root folder when it exists, otherwise next to the
			// source folder.
			string containingdir = Directory.Exists(PreSettings.Stammordnerpfad) ? PreSettings.Stammordnerpfad : Path.GetDirectoryName(sourcedir);
			string destdir = Path.Combine(containingdir, dirname);

			#region Kopierverzeichnis erstellen
			// An existing target folder is never overwritten.
			if (Directory.Exists(destdir))
			{
				MsgBox.Inform(BamSprache.Uebersetzung(589, "Kopieren nicht möglich, da " + dirname + " schon vorhanden ist", true, new Zeichenfolge(dirname)) + ".", caption);
				return false;
			}

			// The busy window is disposed in the finally block on every path after this point.
			AnzeigefensterMehrwegwrapper anzeigefenster = new(Gl.Besetztstatusfenster);
			#endregion Kopierverzeichnis erstellen

			try //Versuche Ordner zu kopieren.
			{
				DirectoryInfo srcDir = new(sourcedir);
				DirectoryInfo targetDir = new(destdir);
				Backup.CopyAll(srcDir, targetDir, FileAttributes.Normal, ["BamBackup"], Dateinamenarray);

				//In der Filename.$BAM wird der Ordnername BezPrjL und BezPrjK geändert.
				string xmlfilePathDest = Path.Combine(destdir, DateinameXML);
				// Without the copied project file the new names cannot be written, so the copy is
				// reported as failed even though the folder already exists.
				if (!File.Exists(xmlfilePathDest))
				{
					MessageBox.Show(BamSprache.Uebersetzung(314, "Unbekannter Fehler beim Öffnen der Datei " + xmlfilePathDest, true, new Zeichenfolge(xmlfilePathDest)));
					return false;
				}

				try
				{
					// The copied project file is opened without creating folders, given the new
					// names and saved.
					Project p = new(xmlfilePathDest.ToZeichenfolge(), false)
					{
						Bez = neueBez,
						Vollname = neuerVollname
					};
					p.WriteFile();

					//add new project node into project explorer
					TreeNode newPrjNode = BaumansichtMgr.AddProjectNode(xmlfilePathDest, p.Ordnername);
					// A BamProjekt with the copy's unit system is filled from the copied project
					// before the component files are renamed.
					var mach = new BamProjekt(p.Imperialeinheiten.ToBool3states());
					ObnoRio_.SyncData(mach, p);

					using (_ = new Temporalmutation<BamProjekt>(ref BamGlo.Projekt, mach))
					{
						// Each component file in the new folder gets the new project names and is
						// added under the new tree node.
						foreach (string bauteildateiQuelle in Bauteil.SucheBauteildateien(destdir))
						{
							Bauteil nb = new(bauteildateiQuelle.ToZeichenfolge());
							//update Bezeichnungen für Bauteile
							Bauteil.UpdateBT(nb.Bez, Path.GetDirectoryName(bauteildateiQuelle), nb.Vollname, neueBez, neuerVollname, false);
							BaumansichtMgr.BauteilknotenHinzufuegenIm(newPrjNode, nb, false);
						}
					}

					#region Anzeigefenster
					vdDocument vdoc = Gl.Doc();
					if (vdoc == null)
					{
						// Without an open document the copy still counts as successful; only the
						// status print is skipped.
						return true;
					}
					vdoc.Print($"Copying Successfull. Directory: {containingdir}");
					#endregion Anzeigefenster
				}
				catch (Exception E)
				{
					// Any failure after the folder copy is reported and gives false, and the
					// copied folder is left in place.
					MsgBox.GgfMelden(E, caption);
					return false;
				}

				return true;
			}
			finally
			{
				anzeigefenster.Dispose();
			}
		}

		public (FileMgmtErrorCode returncode, string ordnerpfad, string projektdateipfadZalbeVel) ProjektordnerUmbenennen((string prjL, string prjK) kennzeichnungen, string neuerOrdnername = null, Control dateipfadanzeigefenster = null)
		{
			#region lokale Methode
			// Returns either the confirmed folder name or an error code: UserCancelled unless the
			// dialog confirms with Yes, and InvalidInput when no name is confirmed.
			OneOf<string, FileMgmtErrorCode> BenutzerOrdnernamenseingabe(string projektbez, string projektvollname)
			{
				var name = RemoveInvalidFoldername(ErstelleOrdnername(projektbez, projektvollname));
				using RenameDlg rndial = new(Ordnername, name, name);
				_ = rndial.ShowDialog();
				if (rndial.Umbenennungsbestaetigung != DialogResult.Yes)
				{
					return FileMgmtErrorCode.UserCancelled;
				}

				var rn = rndial.BestaetigterNeuordnername(null, default, rndial.WindowsexplorerKannGeschlossenWerden() ? Ordnerpfad() : null);
				return rn == null ? FileMgmtErrorCode.InvalidInput : rn;
			}
			#endregion lokale Methode

			if (neuerOrdnername.IsNullOrEmpty())
			{
				var norname = BenutzerOrdnernamenseingabe(kennzeichnungen.prjL, kennzeichnungen.prjK);
				// TryPickT1 succeeds when the dialog gave an error code, which is returned with
				// empty paths.
				if (norname.TryPickT1(out var returncode, out neuerOrdnername))
				{
					return (returncode, string.Empty, string.Empty);
				}
			}

			dateipfadanzeigefenster ??= Gl.ProjectDlg.filename;
			FileMgmtErrorCode umbenennungscode = OrdnernameUmbenennen(neuerOrdnername, dateipfadanzeigefenster, out (string, string) nextDirs, true);
			// On a failed rename, the error code is returned together with the paths the rename
			// reported.
			if (umbenennungscode != FileMgmtErrorCode.None)
			{
				return (umbenennungscode, nextDirs.Item1, nextDirs.Item2);
			}

			// Each child node of the previously active node stores a path in its Tag. The range
			// picked by Ortsnamenbereich with index 2, counted right to left, is replaced by the
			// new folder name.
			for (var i = 0; i < BaumansichtMgr.BisherAktiverKnoten.Nodes.Count; i++)
			{
				var bamKnoten = BaumansichtMgr.BisherAktiverKnoten.Nodes[i];
				var alterWxpsl = bamKnoten.Tag.ToString();
				bamKnoten.Tag = alterWxpsl.ReplaceAt(SystempfadMgr.Ortsnamenbereich(alterWxpsl.AsSpan(), new ZahlensinnRechtsNachLinks<Melmeren.Index>((Melmeren.Index)2)), neuerOrdnername.AsSpan());
			}

			// After BAMe.prj has been updated, one notice is shown if any subfolder holds a
			// Bauteil.xbt file; break stops after the first hit.
			if (UpdateBamProjektkennzeichnungen(kennzeichnungen.prjL, kennzeichnungen.prjK, out string ordnerpfad) && Directory.Exists(ordnerpfad)) // nächster Ordnerpfad
			{
				foreach (string filePath in Directory.EnumerateDirectories(ordnerpfad))
				{
					if (SystempfadMgr.FilesExistIn(filePath, "Bauteil.xbt"))
					{
						MessageBox.Show(BamSprache.Uebersetzung(1613, "Nach dem Umbenennen eines Projekts müssen Sie die jeweiligen Bauteile neu speichern."), BamSprache.Uebersetzung(1293, "Änderungen speichern") + "!", MessageBoxButtons.OK, MessageBoxIcon.Information);
						break;
					}
				}
			}
			return (FileMgmtErrorCode.None, nextDirs.Item1, nextDirs.Item2);
		}

		/// <summary>
		/// Updaten die Kennzeichnungen im <c>"BAMe.prj"</c>-Datei.
		/// </summary>
		internal static bool UpdateBamProjektkennzeichnungen(string neueBez, string neuerVollname, out string ordnerpfad, bool defaultreturnBeimDateinichtvorhandensein = true)
		{
			// Builds a project without a tree node to get the current folder path.
			Project p = new(Control_.Null);

			ordnerpfad = p.Ordnerpfad();
			string pfadEventualDateiBAM = Path.Combine(ordnerpfad, "BAMe.prj");
			bool gelesen;
			try
			{
				if (BamGlo.Projekt == null)
				{
					// A missing global BamProjekt is created with undecided units and filled from
					// the project before the names are set.
					BamGlo.Projekt = new(imperial: Bool3states.unentschieden); ObnoRio_.SyncData(BamGlo.Projekt, p);
				}
				BamGlo.Projekt.Version = BamGlo.Einsatzmgr.EingabeObnoRioVersion.Zahl;
				BamGlo.Projekt.Bez = neueBez;
				BamGlo.Projekt.Vollname = neuerVollname;

				if(!File.Exists(pfadEventualDateiBAM))
				{
					// The names are set on the global object even when no BAMe.prj exists. The
					// method then returns the caller's default.
					return defaultreturnBeimDateinichtvorhandensein;
				}
				gelesen = BamGlo.Projekt.DateiLies(pfadEventualDateiBAM, p.Imperialeinheiten.ToBool3states()).IsProblemlos();
			}
			catch (Exception E)
			{
				// Any exception while setting up or reading the file is reported and gives false.
				MsgBox.InformError(BamSprache.Uebersetzung(785, "Fehler beim Schreiben von Datei: " + $" {pfadEventualDateiBAM}", true, new Zeichenfolge(pfadEventualDateiBAM)) + Environment.NewLine + E.Message, nameof(UpdateBamProjektkennzeichnungen));
				return false;
			}

			if (gelesen)
			{
				return true;
			}

			MsgBox.InformError(BamSprache.Uebersetzung(314, "Unbekannter Fehler beim Öffnen der Datei " + pfadEventualDateiBAM, true, new Zeichenfolge(pfadEventualDateiBAM)), nameof(UpdateBamProjektkennzeichnungen));
			return false;
		}

		#endregion Bezogen auf aktuelles Projekt

		internal struct XmlKnotennamen
		{
			/// <summary>
			/// The constructor is an error-level Obsolete, so no instance can be created. The type
			/// only groups static members, and those of XmlAttributnamen are imported through the
			/// using static directive.
			/// </summary>
			[Obsolete("Konstruktor von static struct ist ungültig", error: true)]
			public XmlKnotennamen() { }
		}

		internal struct XmlAttributnamen
		{
			[Obsolete("Konstruktor von static struct ist ungültig", error: true)]
			public XmlAttributnamen() { }
		}

		internal static bool IsGueltigerProjektordnerZalbeVel(string ordnerpfad)
			=> IsGueltigerProjektordner(ordnerpfad, out _, false);

		internal static bool IsGueltigerProjektordner(string ordnerpfad, bool checkBamePrj = true) => IsGueltigerProjektordner(ordnerpfad, out _, checkBamePrj);

		internal static bool IsGueltigerProjektordner(string ordnerpfad, out string projektdateipfadZalbeVel, bool checkBamePrj = true)
		{
			projektdateipfadZalbeVel = Path.Combine(ordnerpfad, DateinameXML);
			if (!File.Exists(projektdateipfadZalbeVel))
			{
				return false;
			}

			const string k = "BAMe.prj";
			string dateipfadBAM = Path.Combine(ordnerpfad, k);
			if (!File.Exists(dateipfadBAM))
			{
				// A missing BAMe.prj is accepted only when the check is turned off.
				return !checkBamePrj;
			}

			try //CheckBAM
			{
				BamProjekt bamProjekt = new(Bool3states.unentschieden);
				// An existing BAMe.prj must read without error even when checkBamePrj is false.
				if (bamProjekt.DateiLies(dateipfadBAM, Bool3states.unentschieden).IsFehler())
				{
					return false;
				}
				//alte Hauptversion wird nicht aktzeptiert
				if (checkBamePrj && bamProjekt.Version == 9f)
				{
					return false;
				}
			}
			catch (Exception)
			{
				return false;
			}

			return true;
		}

		internal static bool IsGueltigerProjektordner(string ordnerpfad, out Project project)
		{
			project = null;
			// Folder validity is checked without BAMe.prj, then the project file is read. Any
			// exception leaves project null and returns false.
			if(!IsGueltigerProjektordner(ordnerpfad, out string projektdateipfad, false))
			{
				return false;
			}
			try //lese ZalbeVel-Datei
			{
				project = new(projektdateipfad.ToZeichenfolge(), createDefaultFolder: false);
			}
			catch(Exception _)
			{
				return false;
			}
			return true;
		}

		/// <param name="prjNode">zugrinde zu legendes <see cref="Project"/>.</param>
		public static List<float> DieImProjektVerwendeteStabdmsr(TreeNode prjNode)
		{
			// One Bauteil instance is reused and reread for every component file found in the
			// project folder.
			Project project = new(prjNode);
			Bauteil bt = new();
			var bts = Bauteil.SucheBauteildateien(project.Ordnerpfad());
			// Capacity covers four diameters per component file.
			List<float> alleDmsrInDieseBT_Kopien = new(bts.Count * 4);

			foreach (string file in bts)
			{
				bt.ReadFile(file);

				// Indices 1 to 4 of Grundbew are read; index 0 is not.
				for (int l = 1; l < 5; l++)
				{
					alleDmsrInDieseBT_Kopien.Add(bt.Grundbew[l].Stabgroesse.Dmsr, true);
				}
			}
			// The diameters are converted to the project's unit system before duplicates are
			// removed, so the same bar stored in metric and in imperial form counts once.
			ResetStabdmsrNachEinheitensystem(alleDmsrInDieseBT_Kopien.AsSpan(), project.Imperialeinheiten);

			return [.. alleDmsrInDieseBT_Kopien.Distinct()];
		}
	}
}
