/*
 * Stack-only, read-only bundle of file search settings: a search pattern, a subfolder depth
 * defaulting to zero, and subfolder names to skip.
 */
namespace Melmeren;

using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Auto)]
public readonly ref struct Dateiensuchdaten
{
  public readonly string Dateisuchmuster;
  public readonly byte Unterordnertiefe;
  /// <summary>
  /// Because this field is a span, the type has to be a ref struct and cannot live on the heap.
  /// </summary>
  public readonly ReadOnlySpan<string> AusnahmeUnterordnernamen;

  public Dateiensuchdaten(string dateisuchmuster, byte unterordnertiefe = 0, ReadOnlySpan<string> ausnahmeUnterordnernamen = default)
  {
    Dateisuchmuster = dateisuchmuster;
    Unterordnertiefe = unterordnertiefe;
    AusnahmeUnterordnernamen = ausnahmeUnterordnernamen;
  }
}
