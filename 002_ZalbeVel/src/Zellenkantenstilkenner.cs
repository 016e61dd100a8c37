/*
 * Carries four cell border styles and the marker DefaultUngueltig, which means that a side is left
 * unchanged; the Set methods in ClosedXmlExts apply them.
 */
using Melmeren;
using System.Text.Json;

namespace ZalbeVel;

public readonly struct Zellenkantenstilkenner
{

  public readonly int DefaultUngueltig;
  public readonly int TopBorder;
  public readonly int BtmBorder;
  public readonly int LeftBorder;
  public readonly int RightBorder;

  /// <summary>
  /// True for any constructed instance and false for default, which Set treats as no border change
  /// at all.
  /// </summary>
  public bool Instanziiert { get; init; }
  public Zellenkantenstilkenner()
  {
    DefaultUngueltig = 0;
    TopBorder = -1;
    BtmBorder = -1;
    LeftBorder = -1;
    RightBorder = -1;
    Instanziiert = true;
  }
  public Zellenkantenstilkenner(int topBorder, int btmBorder, int leftBorder, int rightBorder, int defaultUngueltig = -1) :
    this()
  {
    this.TopBorder = topBorder;
    this.BtmBorder = btmBorder;
    this.LeftBorder = leftBorder;
    this.RightBorder = rightBorder;
    this.DefaultUngueltig = defaultUngueltig;
  }
  public Zellenkantenstilkenner(int border, int defaultUngueltig = -1) :
    this(border,border,border,border, defaultUngueltig)
  {}

  /// <summary>
  /// True only when no side equals the marker; in that case Set writes all four sides together.
  /// </summary>
  public bool AllesGueltig()
  {
    return TopBorder != DefaultUngueltig && BtmBorder != DefaultUngueltig && LeftBorder != DefaultUngueltig && RightBorder != DefaultUngueltig;
  }

}//end struct
