/*
 * Builds rounded-rectangle outlines as GDI+ GraphicsPath objects and uses them to clip WinForms
 * controls to rounded shapes. An instance builds one path in its constructor and owns it until
 * Dispose. The static Pfad overloads return new paths each call. UpdateRegion and
 * SetzeAbgerundeteRegion get a radius from GrafikMgr.EffektivesAbrundeckenradius using the
 * control's size, a base radius and DeviceDpi, then dispose the control's old Region before
 * assigning a new one.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using static Melmeren.GeomGrundformenExts;

namespace Melmeren {
  public class Abrundrechteck : IDisposable {
    /// <summary>
    /// Owned by this instance and released in Dispose; Path hands out this same object.
    /// </summary>
    private readonly GraphicsPath GrPfad;

    private readonly float X;
    private readonly float Y;
    private readonly float Width;
    private readonly float Height;

    public float Eckenradius;

    public PointF Location => new(X, Y);

    public bool IsDisposed { get; private set; }

    public Abrundrechteck(float width, float height, float radius, float x = 0, float y = 0) {
      Eckenradius = radius;
      X = x; Y = y;
      Width = width; Height = height;
      GrPfad = Pfad(width, height, radius, x, y);
    }

    /// <summary>
    /// Leaves GrPfad null and every dimension zero, so Path returns null here.
    /// </summary>
    public Abrundrechteck() {

    }

    public GraphicsPath Path => GrPfad;
    public RectangleF Rect => new(X, Y, Width, Height);

    public static GraphicsPath Pfad(in Rectangle rect, float radius) => Pfad(rect.Width, rect.Height, radius, rect.X, rect.Y);
    /// <summary>
    /// A radius of zero or less gives a plain rectangle.
    /// </summary>
    public static GraphicsPath Pfad(float width, float height, float radius, float x, float y) {
      GraphicsPath path = new();

      if (radius <= 0) { // Kein Radius → normales Rechteck
        path.AddRectangle(new RectangleF(x, y, width, height));
        return path;
      }

      // Each corner arc is drawn inside a square of side 2 × radius. GDI+ joins consecutive arcs
      // with straight edges, and CloseAllFigures closes the last edge.
      float diameter = 2 * radius;
      RectangleF arc;

      arc = new RectangleF(x, y, diameter, diameter); // Links oben
      path.AddArc(arc, 180, 90);

      // The right and bottom squares are pulled in by 1 so the outline stays inside the width ×
      // height area. For x = 0, width = 100 and radius = 10, this square starts at 79 and ends at
      // 99.
      arc = new RectangleF(x + width - diameter - 1, y, diameter, diameter); // Rechts oben
      path.AddArc(arc, 270, 90);

      arc = new RectangleF(x + width - diameter - 1, y + height - diameter - 1, diameter, diameter); // Rechts unten
      path.AddArc(arc, 0, 90);

      arc = new RectangleF(x, y + height - diameter - 1, diameter, diameter); // Links unten
      path.AddArc(arc, 90, 90);

      path.CloseAllFigures();
      return path;
    }

    /// <summary>
    /// corners[0] to [3] select top-left, top-right, bottom-right and bottom-left. A corner that is
    /// not rounded gets a zero-length line at its exact point, so the outline runs through that
    /// sharp corner.
    /// </summary>
    public static GraphicsPath Pfad(in Rectangle rect, float radius, InlineArray4<bool> corners) {
      GraphicsPath path = new();
      if (radius <= 0) { // Kein Radius → normales Rechteck
        path.AddRectangle(rect);
        return path;
      }
      float diameter = radius * 2;
      // These are rect.Right and rect.Bottom, with no 1-pixel pull-in.
      float maxRadiusX = rect.Right;
      float maxRadiusY = rect.Bottom;

      // Links oben
      if (corners[0])
        path.AddArc(rect.X, rect.Y, diameter, diameter, 180, 90);
      else
        path.AddLine(rect.X, rect.Y, rect.X, rect.Y);

      // Rechts oben
      if (corners[1])
        path.AddArc(maxRadiusX - diameter, rect.Y, diameter, diameter, 270, 90);
      else
        path.AddLine(maxRadiusX, rect.Y, maxRadiusX, rect.Y);

      // Rechts unten
      if (corners[2])
        path.AddArc(maxRadiusX - diameter, maxRadiusY - diameter, diameter, diameter, 0, 90);
      else
        path.AddLine(maxRadiusX, maxRadiusY, maxRadiusX, maxRadiusY);

      // Links unten
      if (corners[3])
        path.AddArc(rect.X, maxRadiusY - diameter, diameter, diameter, 90, 90);
      else
        path.AddLine(rect.X, maxRadiusY, rect.X, maxRadiusY);

      path.CloseAllFigures();
      return path;
    }

    public static void UpdateRegion(Control control, int basisEckenradius, InlineArray4<bool> corners) {
      // Zero or negative size returns early and leaves the current Region unchanged.
      if (control.Width <= 0 || control.Height <= 0) return; // Ungültige Größe

      using var path = Pfad(control.ClientRectangle, GrafikMgr.EffektivesAbrundeckenradius(control.Size, basisEckenradius, control.DeviceDpi), corners);
      control.Region?.Dispose();
      control.Region = new Region(path);
    }

    public static void SetzeAbgerundeteRegion(Control control, int basisEckenradius, bool mitBoundsrahmen = false, int rahmenoffsetImLKSysRaum = 0) {
      if (control.Width <= 0 || control.Height <= 0) return; // Ungültige Größe

      // With mitBoundsrahmen the outline is based on Bounds, otherwise on ClientRectangle. A
      // nonzero offset is then applied.
      Rectangle Abmessfigur = mitBoundsrahmen ? GeomGrundformenExts.Abmessfigur(control.Bounds) : control.ClientRectangle;
      if (rahmenoffsetImLKSysRaum != 0)
        Abmessfigur = GeomGrundformenExts.OffsetImLKS(Abmessfigur, rahmenoffsetImLKSysRaum);

      var region = new Region(Pfad(Abmessfigur.Width, Abmessfigur.Height, GrafikMgr.EffektivesAbrundeckenradius(control.Size, basisEckenradius, control.DeviceDpi), Abmessfigur.X, Abmessfigur.Y));
      control.Region?.Dispose();
      control.Region = region;
    }


    public void Dispose() { Dispose(true); GC.SuppressFinalize(this); }

    protected virtual void Dispose(bool disposing) {
      // Makes repeated Dispose calls do nothing.
      if (IsDisposed) return; // bereits disposed

      if (disposing) {
        GrPfad?.Dispose(); // nur wenn disposing = true → verwaltete Ressourcen
      }

      IsDisposed = true;
    }
  }
}
