/*
 * Holds a source path and an optional output path and builds a label from them: the source parent
 * folder relative to some base, the file name of whichever path is active, and a suffix.
 */
namespace Melmeren;

using System.Diagnostics.CodeAnalysis;

public class IOPfadortsnamenkennung
{
  private string Ortsnamenssuffix;

  public IOPfadortsnamenkennung(string quellpfad)
  {
    Quellpfad = quellpfad;
    Ausgabepfad = "";
    QuelluebergeordneterOrdnerrelativpfad_ = "";
    Ortsnamenssuffix = "";
  }

  public IOPfadortsnamenkennung() : this("") { }

  public string Quellpfad {  get; set; }
  public string Ausgabepfad { get; set; }

  public string QuelluebergeordneterOrdnerrelativpfad_ { get; set; }

  public void SetzeSuffix([ConstantExpected] string _kenner) => Ortsnamenssuffix = _kenner;

  /// <summary>
  /// Stores the source file's parent folder relative to the given folder, followed by a backslash;
  /// an empty relative result stays empty, so ToString can prepend it directly.
  /// </summary>
  public void SetzeQuelluebergeordneterRelativpfad(string uebergeordneterOrdnerpfad)
  {
    string quelluebergeordneterOrdnerpfad = QuelluebergeordneterOrdnerpfad().ToString();
    string quelluebergeordneterOrdnerrelativpfad
       = SystempfadMgr.RelativpfadZu(uebergeordneterOrdnerpfad, quelluebergeordneterOrdnerpfad, out _);

    QuelluebergeordneterOrdnerrelativpfad_ = quelluebergeordneterOrdnerrelativpfad.Length > 0 ? quelluebergeordneterOrdnerrelativpfad + "\\" : "";
  }

  public ReadOnlySpan<char> Quellbasisname() => Path.GetFileNameWithoutExtension(Quellpfad.AsSpan());

  public ReadOnlySpan<char> QuelluebergeordneterOrdnerpfad() => Path.GetDirectoryName(this.Quellpfad.AsSpan());

  /// <summary>
  /// An empty output path counts as unset, so the source path is returned and the flag is false.
  /// </summary>
  public string IOstatuspfad(out bool isAusgabepfad)
    => (isAusgabepfad = Ausgabepfad.Length > 0)
      ? Ausgabepfad
      : Quellpfad;

  public override string ToString()
  {
    string iostatuspfad = IOstatuspfad(out _);

    return $"{QuelluebergeordneterOrdnerrelativpfad_}{Path.GetFileName(iostatuspfad.AsSpan())}{Ortsnamenssuffix}";
  }
}
