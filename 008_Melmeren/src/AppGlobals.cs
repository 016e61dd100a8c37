// AppGlobals and TalletraGlo are older names of BamGlo that some files of this library still use.
global using AppGlobals = Melmeren.BamGlo;
global using TalletraGlo = Melmeren.BamGlo;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
namespace Melmeren;
/// <summary>
/// Einstell, Bauteil, Projekt and Einsatzmgr are public mutable fields. Readers must allow for
/// null.
/// </summary>
public static class BamGlo
{
   /// <summary>
   /// This is null if the process path cannot be determined.
   /// </summary>
   public static string Anwendungsordnerpfad { get; } = Path.GetDirectoryName(Environment.ProcessPath);
   public static EinsatzmgrObnoRio Einsatzmgr;
   /// <summary>
   /// The same manager as <see cref="Einsatzmgr" />, under the name some files use.
   /// </summary>
   public static EinsatzmgrObnoRio MainManager => Einsatzmgr;
   /// <summary>
   /// Name of the backup folders, which searches for project files skip.
   /// </summary>
   public const string Backupverzeichnis = "BamBackup";
   public static readonly String[] EineLeerzeichenfolgeArr = [String.Empty];
   internal static readonly Char[] EinLeerzeichenArr = [' '];
   public static readonly ReadOnlyCollection<String> LeereReadonlyCollSTR = Array.Empty<String>().AsReadOnly();
   public static CultureInfo  InvariantCulture { get; } = CultureInfo.InvariantCulture;
   public static CultureInfo  CultureInfoDEU { get; } = CultureInfo.GetCultureInfo("de-DE");
   // Die Benutzervoreinstellungen.
   public static BamVoreinstellungen Einstell;
   public static BamBauteil Bauteil;
   public static BamProjekt Projekt;
   /// <summary>
   /// False while no project is loaded.
   /// </summary>
   public static bool Imperialeinheiten => Projekt is not null && Projekt.Imperialeinheiten;
}
