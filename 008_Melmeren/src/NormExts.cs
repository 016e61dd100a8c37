/*
 * Extension helpers map each Norm value to its full designation and query Materialguete tables by
 * name or strength. The name lookup returns the first exact match or -1. FestigkeitVon builds on
 * that lookup, and the enumerators yield names or strengths lazily in table order.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Numerics;

namespace Melmeren;
public static class NormExts
{
  /// <summary>
  /// Any Norm value not listed throws InvalidEnumArgumentException.
  /// </summary>
  public static string Vollname(this Norm norm)
    => norm switch
    {
      Norm.Ec2_11 => "EN 1992-1-1:2011",
      Norm.Ec2_DEU => "DIN EN 1992-1-1",
      Norm.Ec2_BS => "BS EN 1992-1-1",
      Norm.Sia262 => "SIA 262:2013",
      Norm.Ec2_AUT => "ÖNorm EN 1992-1-1",
      Norm.Aci318m => "ACI 318M-14",
      Norm.Ec2_ITA => "UNI EN 1992-1-1",
      Norm.Ec2_BEL => "NBN EN 1992-1-1",
      Norm.Ec2_NOR => "NS EN 1992-1-1",
      Norm.Ec2_FRA => "NF EN 1992-1-1",
      Norm.AS_3600 => "AS 3600:2018",
      Norm.Ec2_ESP => "UNE EN 1992-1-1",
      _ => throw new InvalidEnumArgumentException(UnexpectedEnumValueException<Lagenseite>.MessageFormat(norm.ToString()))
    };

  /// <summary>
  /// The search is linear and returns the first match, so duplicate names resolve to the earlier
  /// entry. The comparison is ordinal unless vergleichstyp says otherwise.
  /// </summary>
  public static Index IndexVonBezeichnung<T>(this ReadOnlyArray<Materialguete<T>> guete, string bezeichnung, StringComparison vergleichstyp = StringComparison.Ordinal)
    where T : IBinaryInteger<T>
  {
    for (int i = 0; i < guete.Count; i++)
      if (guete[i].Bezeichnung.Equals(bezeichnung, vergleichstyp))
        return i;
    return -1;
  }
  /// <summary>
  /// Each name has every character in sonderzeichen removed, and the output array has one entry per
  /// grade in the same order.
  /// </summary>
  public static string[] BezeichnungenOhne<T>(this ReadOnlyArray<Materialguete<T>> guete, EinzelneZeichen sonderzeichen) where T : IBinaryInteger<T>
  {
    var retval = new string[guete.Length];
    for (int i = 0; i < guete.Count; i++)
      retval[i] = guete[i].Bezeichnung.Replace(sonderzeichen, "".AsSpan());
    return retval;
  }

  /// <summary>
  /// An unknown name gives the weakest grade's strength, or 0 when defaultreturnNull asks for it.
  /// </summary>
  public static T FestigkeitVon<T>(this ReadOnlyArray<Materialguete<T>> guete, string bezeichnung, bool defaultreturnNull = false) where T : IBinaryInteger<T>
  {
    Index i = guete.IndexVonBezeichnung(bezeichnung);
    // The fallback is the Min() of the table; an empty table is not handled here.
    if (i <= -1) return defaultreturnNull ? T.Zero : guete.Min()!.Festigkeit;
    return guete[i].Festigkeit;
  }

  /// <summary>
  /// Yields lazily, so the table is read again on each enumeration.
  /// </summary>
  public static IEnumerable<string> Bezeichnungen<T>(this ReadOnlyArray<Materialguete<T>> guete) where T : IBinaryInteger<T>
  {
    foreach (var sorte in guete)
      yield return sorte.Bezeichnung;
  }

  public static IEnumerable<T> Festigkeiten<T>(this ReadOnlyArray<Materialguete<T>> guete) where T : IBinaryInteger<T>
  {
    foreach (var sorte in guete)
      yield return sorte.Festigkeit;
  }
}
