using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using Melmeren.Extensionen.Strings.Startsenden;
namespace Melmeren;
/// <summary>
/// Einstell, Bauteil, Projekt and MainManager are public mutable fields. Readers must allow for
/// null.
/// </summary>
public static class AppGlobals
{
   /// <summary>
   /// This is null if the process path cannot be determined.
   /// </summary>
   public static string Anwendungsordnerpfad { get; } = Path.GetDirectoryName(Environment.ProcessPath);
   public static EinsatzmgrObnoRio MainManager;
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
