/*
 * Turns a list of BamRED components into three parallel text lists (running numbers, start bar
 * indexes, marked names) and reads them back into BamRedKomponente. Names are read between pairs
 * of markers, so they may contain the list separator.
 */
using System.Text;

namespace Melmeren
{
 public partial class Teppichdaten
 {
  /// <summary>
  /// Die BamRED-Komponenten als drei gleich lange Listen: laufende Nummern (Rückgabe), erste Stabindexe und Bezeichnungen
  /// (in '"' gesetzt), jeweils durch ' ' getrennt. Ohne Komponenten sind alle drei leer.
  /// </summary>
  public static string LfdNrsFormatBamRedKomp(List<REDkomponentteppichdaten>? komponenten, out string startStabIndexe, out string bezeichnungen)
  {
   // The out strings are set before the early return, so callers get empty strings, never null,
   // when there are no components.
   startStabIndexe = bezeichnungen = string.Empty;
   if (komponenten is null || komponenten.Count == 0) return string.Empty;
   StringBuilder nrn = new(), starts = new(), bez = new();
   for (int i = 0; i < komponenten.Count; i++)
   {
    // The separator goes before every item but the first, so item i of each list belongs to the
    // same component.
    if (i > 0) { nrn.Append(BamRedKompTrenner); starts.Append(BamRedKompTrenner); bez.Append(BamRedKompTrenner); }
    var k = komponenten[i];
    nrn.Append(k.LfdNr.ToString(System.Globalization.CultureInfo.InvariantCulture));
    starts.Append(((int)k.StartstabImRED).ToString(System.Globalization.CultureInfo.InvariantCulture));
    bez.Append(BamRedKompbezeichnungsabmarkung).Append(k.Bez).Append(BamRedKompbezeichnungsabmarkung);
   }
   startStabIndexe = starts.ToString();
   bezeichnungen = bez.ToString();
   return nrn.ToString();
  }

  /// <summary>Liest die drei Listen aus <see cref="LfdNrsFormatBamRedKomp"/> zurück in <see cref="BamRedKomponente"/>.</summary>
  internal void BamRedKomponenteNeusetzen(string? lfdNrs, string? startStabIndexe, string? bezeichnungen)
  {
   // Old components are dropped even when the new lists are blank, which leaves BamRedKomponente
   // empty.
   BamRedKomponente ??= [];
   BamRedKomponente.Clear();
   if (string.IsNullOrWhiteSpace(lfdNrs)) return;
   var nrn = lfdNrs.Split(BamRedKompTrenner, StringSplitOptions.RemoveEmptyEntries);
   var starts = (startStabIndexe ?? "").Split(BamRedKompTrenner, StringSplitOptions.RemoveEmptyEntries);
   var namen = BezeichnungenAus(bezeichnungen ?? "");
   for (int i = 0; i < nrn.Length; i++)
   {
    int nr = int.TryParse(nrn[i], out var n) ? n : 0;
    // If a list is shorter or holds unparsable text, the component gets a start of 0 or an empty
    // name.
    int start = i < starts.Length && int.TryParse(starts[i], out var s) ? s : 0;
    BamRedKomponente.Add(new REDkomponentteppichdaten(nr, start, i < namen.Count ? namen[i] : ""));
   }
  }

  /// <summary>Die in '"' gesetzten Bezeichnungen (sie dürfen Leerzeichen enthalten).</summary>
  private static List<string> BezeichnungenAus(string bezeichnungen)
  {
   List<string> namen = [];
   int i = 0;
   // For example, "A B" "C" gives markers at 0 and 4, so "A B", then 6 and 8, so "C".
   while ((i = bezeichnungen.IndexOf(BamRedKompbezeichnungsabmarkung, i)) >= 0)
   {
    int ende = bezeichnungen.IndexOf(BamRedKompbezeichnungsabmarkung, i + 1);
    // An opening marker with no closing one is ignored.
    if (ende < 0) break;
    namen.Add(bezeichnungen[(i + 1)..ende]);
    i = ende + 1;
   }
   return namen;
  }
 }
}
