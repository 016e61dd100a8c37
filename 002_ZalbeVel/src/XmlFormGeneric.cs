/*
 * Ties a project or component to an XML file stored at UebergeordneterPfad\Ordnername\Dateiname.
 * ReadFile splits a file path into those three fields and checks the "globs" node, which supplies
 * Bez and Vollname. WriteFile writes them back with the build number, then calls the virtual
 * SaveFields hook before saving. Further helpers pick the first unused numbered default folder,
 * rename the folder on disk and update the tree view. They also turn a combo-box edit into a
 * confirmed folder rename.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.IO;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Xml;
using Melmeren;

namespace ZalbeVel 
{
	public class XmlFormGeneric
	{
		public string Vollname { get; set; }
		public string? UebergeordneterPfad = null;
		public string? Ordnername = null;
		public string Bez { get; set; }
		public string? Dateiname = null;

		public bool IsProjekt;

		/// <summary>
		/// Projects get "Bez_Vollname" and other items just Bez.
		/// </summary>
		public string Nodename()
        {
			return ErstelleOrdnername(Bez, IsProjekt, Vollname);
		}

		public (FileMgmtErrorCode resultcode, XmlDocument doc) ReadFile()
        {
            return ReadFile(DateipfadXML());
        }
        internal const string XmlElementnamesvetterDifferenzierattributname = "id";
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static string XmlElementnamesvetterAttributpfad([ConstantExpected] string knotenname, [ConstantExpected]  string XmlElementnamesvetterDifferenzierattributwert) => $"{knotenname}[@{XmlElementnamesvetterDifferenzierattributname}='{XmlElementnamesvetterDifferenzierattributwert}']";

        public virtual (FileMgmtErrorCode resultcode, XmlDocument doc) ReadFile(string xmlfile)
        {
			XmlDocument doc = new XmlDocument();
			if (!File.Exists(xmlfile))
            {
				return (FileMgmtErrorCode.FileNotFound, doc);
			}

			// For C:\Root\Proj\file.xml this gives Dateiname file.xml, Ordnername Proj and
			// UebergeordneterPfad C:\Root. These fields are set before loading, so they change
			// even when the load fails.
			Dateiname = xmlfile.Substring(xmlfile.LastIndexOf('\\') + 1);
			ReadOnlySpan<char> fileDirPath = xmlfile.AsSpan(0, xmlfile.Length - Dateiname.Length - 1);
			Ordnername = fileDirPath.Slice(fileDirPath.LastIndexOf('\\') + 1).ToString();
			UebergeordneterPfad = fileDirPath.Slice(0, fileDirPath.Length - Ordnername.Length - 1).ToString();

			try
			{
				doc.Load(xmlfile);
			}
			catch (Exception e1)
			{
				// A load failure is logged and shown to the user, yet reported with the same
				// FileNotFound code as a missing file.
				string strExc = string.Format("Exception ReadFile" + Environment.NewLine + SprachenMgr.Uebersetze("Falsches Dateiformat!\n{0}"), e1.Message);

				BamGlo.Einsatzmgr.SchreibeLog("F", nameof(XmlFormGeneric), nameof(ReadFile), strExc.AsSpan());
				MessageBox.Show(strExc);
				return (FileMgmtErrorCode.FileNotFound, doc);
			}
			#region prüfe ob eine gültige ZalbeVel Datei vorliegt
			//Globdaten einlesen, damit wir sehen ob die Datei von uns erstell wurde

			var headnode = doc.Nachkommensuche("globs");
			// A file without a "globs" node carrying both Nr and desc is rejected. Bez may already
			// be updated when desc is missing.
			if (headnode is null)
                return (FileMgmtErrorCode.XmlNodeNotFound, doc);

			XmlAttribute attrib;
			attrib = headnode.Attributes["Nr"];
			if (attrib == null)
                return (FileMgmtErrorCode.XmlAttribNotFound, doc);
			Bez = attrib.Value;

			attrib = headnode.Attributes["desc"];
			if (attrib == null)
                return (FileMgmtErrorCode.XmlAttribNotFound, doc);
			Vollname = attrib.Value;
            #endregion prüfe ob eine gültige ZalbeVel Datei vorliegt

            return (FileMgmtErrorCode.None, doc);
		}

		public virtual FileMgmtErrorCode SaveFields (XmlDocument doc) => FileMgmtErrorCode.None;

		/// <summary>
		/// An empty path falls back to DateipfadXML, so the path fields must already be set.
		/// </summary>
		public virtual FileMgmtErrorCode WriteFile(XmlDocument? doc = null, string xmlDateipfad = "")
        {
			if (String_.IsNullOrEmpty(xmlDateipfad))
            {
				xmlDateipfad = DateipfadXML();
			}

			// If the file exists, its content is loaded into doc, and the header is rebuilt on top
			// of it.
			XmlElement stammelement = Stammelement(ref doc, xmlDateipfad);
			XmlNode headnode = doc.Root().Unterknotensuche("globs", true);
			stammelement.AppendChild(headnode);
			var xmlGlobSubElementNr = doc.CreateAttribute("Nr");
			xmlGlobSubElementNr.Value = Bez;
			// XmlAttributeCollection.Append replaces an attribute of the same name, so rewriting
			// an existing file keeps one Nr, desc and cadvers each.
			headnode.Attributes.Append(xmlGlobSubElementNr);
			var xmlGlobSubElementDesc = doc.CreateAttribute("desc");
			xmlGlobSubElementDesc.Value = Vollname;
			headnode.Attributes.Append(xmlGlobSubElementDesc);
			var xmlGlobSubElementCadvers = doc.CreateAttribute("cadvers");
			xmlGlobSubElementCadvers.Value = Build.Info.NummerStr;
			headnode.Attributes.Append(xmlGlobSubElementCadvers);

			// SaveFields runs before Save so derived classes add their data to the same document.
			// The file is saved whatever code SaveFields returns.
			FileMgmtErrorCode result = SaveFields(doc);
			doc.Save(xmlDateipfad);
			return result;
		}

		/// <summary>
		/// An existing file is loaded and its root looked up by name. Otherwise a UTF-8 declaration
		/// and a new root element are inserted into the empty document.
		/// </summary>
		internal static XmlElement Stammelement(ref XmlDocument? doc, string xmlDateipfad, string stammelementname = "XML")
        {
			doc ??= new XmlDocument();
			XmlElement xmlNameElem;
			if (File.Exists(xmlDateipfad))
			{
				doc.Load(xmlDateipfad);
				xmlNameElem = (XmlElement)doc.Unterknotensuche(stammelementname, true);
			}
			else
			{
				xmlNameElem = XmlExts.DeclarationUndStammelementEinfuegen(doc, stammelementname, "UTF-8", "", default);
			}
			return xmlNameElem;
		}
		internal static XmlDocument NeuesDokument(string xmlDateipfad, [ConstantExpected] string stammelementname)
        {
            XmlDocument doc = new XmlDocument();
			Stammelement(ref doc, xmlDateipfad, stammelementname: stammelementname);
			return doc;
        }

		protected bool DefaultDatenspeicherortsnamenInitialisierungOK(string vollname, bool isproj)
		{
			IsProjekt = isproj;
			Bez = "unknown";
			Vollname = vollname;

			// Projects are placed under the configured root folder, other items inside the current
			// project's folder.
			UebergeordneterPfad = IsProjekt ? PreSettings.Stammordnerpfad : Gl.AktuellesProjekt.Ordnerpfad();

			// Takes the first number whose folder is free. For example, with 0_Haus and 1_Haus
			// present, a project named Haus gets Bez "2" and folder 2_Haus.
			for (int j = 0; j < int.MaxValue; j++)
			{
				Bez = j.ToString();

				if (!Directory.Exists(DefaultFolderPath()))
				{
					Dateiname = IsProjekt ? Einstellungen.Projektdateiname : Einstellungen.Bauteildateiname;
					Ordnername = ErstelleOrdnername(Bez, Vollname);
					return String_.IsNullOrEmpty(Ordnername) is false;
                }
			}

			// Reached only if every number up to int.MaxValue is taken.
			Dateiname = "ERROR";
			Bez = "Error";
			return false;
		}

		public string DefaultFolderPath() => SystempfadMgr.Combine(UebergeordneterPfad.AsSpan(), ErstelleOrdnername(Bez, Vollname).AsSpan());
		public string ErstelleOrdnername(string bez, string vollname) => ErstelleOrdnername(bez, IsProjekt, vollname);
		public static string ErstelleOrdnername(string bez, bool isProjekt, string vollname) => isProjekt ? $"{bez}{'_'}{vollname}" : bez;
		public string PfadDesUebergeordnetenOrdners() => UebergeordneterPfad;
        /// <summary>
        /// Joins the parts with backslashes directly, unlike Ordnerpfad, which goes through
        /// SystempfadMgr.Combine.
        /// </summary>
        public string DateipfadXML() => $@"{UebergeordneterPfad}{'\\'}{Ordnername}{'\\'}{Dateiname}";              

        public string Ordnerpfad() => SystempfadMgr.Combine(UebergeordneterPfad.AsSpan(), Ordnername.AsSpan());
        /// <summary>
        /// Parent path, separator and folder name lengths summed, giving a buffer size for the span
        /// overload of Ordnerpfad.
        /// </summary>
        public int Ordnerpfadpuffergroesse() => UebergeordneterPfad.Length + '\\'.Laenge + Ordnername.Length;
        public ReadOnlySpan<char> Ordnerpfad(Span<char> puffer) => SystempfadMgr.Combine(UebergeordneterPfad.AsSpan(), Ordnername.AsSpan(), default, puffer);

		/// <summary>
		/// Returns whether the default folder exists after CreateDirectory and hands out its
		/// DirectoryInfo.
		/// </summary>
		public bool ErzeugeDefaultOrdner(out DirectoryInfo dir) => Directory.CreateDirectory(DefaultFolderPath()).Identity(out dir).Exists;

		public FileMgmtErrorCode OrdnernameUmbenennen(string neuerOrdnername, Control dateipfadziel, out (string altordnerpfad, string neuordnerpfad) pfade, bool tagtextBisherAktiverBaumansichtknotenSetzen = true)
		{
			// The new folder stays under the same parent; only the last path segment changes.
			string renneworderpath = SystempfadMgr.Combine(PfadDesUebergeordnetenOrdners().AsSpan(), neuerOrdnername.AsSpan());
			string currdir = Directory.GetCurrentDirectory();
			string oldpath = Ordnerpfad();
			pfade = (oldpath, renneworderpath);
			bool bRenFehlerGefunden = false;
			bool trg = Directory.Exists(renneworderpath);
			Exception? exrename = null;
			// An existing target is reported as an error without attempting the move.
			if (trg)
			{
				bRenFehlerGefunden = true;
			}
			else
			{
				try
				{
                    // Windows cannot move a directory in use as the process's current directory,
                    // so the current directory is stepped up one level first.
                    if (currdir.Contains(oldpath))
                        Directory.SetCurrentDirectory(Directory.GetParent(currdir).FullName);

					Directory.Move(oldpath, renneworderpath);
				}
				catch (Exception ex)
				{
					exrename = ex;
					bRenFehlerGefunden = true;
				}
			}

			if (bRenFehlerGefunden)
			{
				string strRename = BamSprache.Uebersetzung(1159, $"Verzeichnis von {oldpath} nach {renneworderpath} umbenennen nicht möglich!", true, oldpath.ToZeichenfolge(), renneworderpath.ToZeichenfolge());
				if (trg)
					strRename += Environment.NewLine + Environment.NewLine + BamSprache.Uebersetzung(1160, "Ursache: Verzeichnis existiert schon!");
				if (exrename != null)
					strRename += Environment.NewLine + Environment.NewLine + "Exception: " + exrename.GetBaseException().Message;

				MsgBox.Warn(strRename, SprachenMgr.Verzeichnis_umbenennen());
				return trg ? FileMgmtErrorCode.FolderAlreadyExist : FileMgmtErrorCode.RenameFolderError;
			}
			
			// Ordnername changes only after a successful move, so DateipfadXML and Ordnerpfad then
			// point at the new folder.
			Ordnername = neuerOrdnername;

			if (tagtextBisherAktiverBaumansichtknotenSetzen)
			{
				// The previously active tree node stores the new XML path in Tag and shows the new
				// folder name. The path display control shows the same path.
				BaumansichtMgr.BisherAktiverKnoten.Tag = dateipfadziel.Text = DateipfadXML();
				BaumansichtMgr.BisherAktiverKnoten.Text = neuerOrdnername;
			}

			return FileMgmtErrorCode.None;
		}

		internal static FileMgmtErrorCode Bauaufsichtsebenenbez_MouseLeave_Ordnernameupdate((SuperControls.SuperCombo comboFlological, BinaryNumSys aufsichtsebenennamenArrangement) sender, 
			Bauaufsichtsebene aufsichtsebene, string andererAufsichtsebenennamensteil, XmlFormGeneric aufsichtsebeneentity, 
			Control dateipfadanzeigefenster, out (string altordnerpfad, string neuordnerpfad) pfade)
		{
			pfade = ("", "");
			// Acts only while the combo box still has focus; otherwise nothing is renamed.
			if (!sender.comboFlological.ContainsFocus)
				return FileMgmtErrorCode.UndefinedIssue;

			var newordneranteil = new Beschreibungssatz<string>(sender.comboFlological.ComboboxText(), andererAufsichtsebenennamensteil);
			// With arrangement A0 the pair is passed through Umgekehrt before the folder name is
			// built from Kenner and Beschreibung.
			if (sender.aufsichtsebenennamenArrangement is BinaryNumSys.A0)
				newordneranteil = newordneranteil.Umgekehrt();
			string newordner = aufsichtsebeneentity.ErstelleOrdnername(newordneranteil.Kenner, newordneranteil.Beschreibung);

			if (newordner == "")
                return FileMgmtErrorCode.InvalidInput;

			// An unchanged name returns FolderAlreadyExist without touching the disk.
			if (newordner == aufsichtsebeneentity.Ordnername)
                return FileMgmtErrorCode.FolderAlreadyExist;

			if (MsgBox.Ask($"{aufsichtsebeneentity.Ordnername} ≠ {newordner}{Environment.NewLine}{SprachenMgr.Verzeichnis_umbenennen(aufsichtsebene)}?",
					SprachenMgr.Ordner(aufsichtsebene), MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) != DialogResult.Yes)
			{
				return FileMgmtErrorCode.UserCancelled;
			}
			else
			{
				// Projects rename through Project.ProjektordnerUmbenennen, and its first result
				// item becomes the return code. Other levels use OrdnernameUmbenennen and update
				// the tree node.
				if (aufsichtsebene is Bauaufsichtsebene.Projekt)
					return Itemsgruppen.Item1(((Project)aufsichtsebeneentity).ProjektordnerUmbenennen((newordneranteil.Kenner, newordneranteil.Beschreibung), newordner, dateipfadanzeigefenster), out pfade);
				else
					return aufsichtsebeneentity.OrdnernameUmbenennen(newordner, dateipfadanzeigefenster, out pfade, true);
			}
		}

		/// <summary>
		/// Substitutes each invalid-character pair from ErsatzFuerBamOrdnername in name.
		/// </summary>
		internal static string RemoveInvalidFoldername(string name) => String_.Replace(name, (IEnumerable<(string, string)>)SystempfadMgr.UngueltigeZeichen.ErsatzFuerBamOrdnername);

	}
}
