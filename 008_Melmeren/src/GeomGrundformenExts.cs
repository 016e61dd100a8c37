using System;
using System.Drawing;
using System.Numerics;
using System.Runtime.CompilerServices;
using System.Runtime.Intrinsics;
using System.Runtime.Intrinsics.Wasm;
using System.Runtime.Intrinsics.X86;

namespace Melmeren;
public static class GeomGrundformenExts
{
    /// <summary>
    /// https://learn.microsoft.com/de-de/dotnet/api/system.runtime.intrinsics.vector128?view=net-8.0
    /// </summary>
    public static Vector128<double> ToVector128(this in Abmessungen<double> abm)
        => Vector128.Create(abm.Breite, abm.Laenge);

    public static Abmessungen<T> Gerundet<T>(this in Abmessungen<T> abm, byte nachkommastellen)
        where T : IFloatingPoint<T>
        => new(abm.Breite.Gerundet(nachkommastellen),
               abm.Laenge.Gerundet(nachkommastellen));

    // Rectangle
    public static Abmessungen<int> Groesse(this Rectangle rect)
        => new(rect.Width, rect.Height);

    /// <summary>
    /// ergibt Figur mit Abmessung gleich der gegebenen, KS trotzdem noch links-oben
    /// </summary>
    public static Rectangle Abmessfigur(this Rectangle rect)
         => new(0, 0, rect.Width, rect.Height);

    /// <summary>
    /// Integer division truncates toward zero, so Left 1, Right 4 gives 2, and Left -3, Right 0
    /// gives -1.
    /// </summary>
    public static Point Mitte(this Rectangle rect)
        => new((rect.Left + rect.Right) / 2,
               (rect.Top  + rect.Bottom)/ 2);

    /// <summary>
    /// The shift is added after halving, so truncation affects only the rectangle's midpoint.
    /// </summary>
    public static Point Mitte(this Rectangle rect, (int dx, int dy) verschiebung)
        => new(verschiebung.dx + (rect.Left + rect.Right) / 2,
               verschiebung.dy + (rect.Top + rect.Bottom) / 2);

    /// <summary>
    /// Offset der Figur im Lokalen Koors-System
    /// </summary>
    public static Rectangle OffsetImLKS(this Rectangle rect, int offsetwert)
         => new(offsetwert, // links
                offsetwert, // top
                rect.Width - offsetwert*2, // breite
                rect.Height - offsetwert*2);// laenge

    /// <summary>
    /// Aktuell gültiges ...whs_map.repr_xy_map...
    /// </summary>
    public static Rectangle UrsprungsfernkantenVerschobenImLKS(this Rectangle rect, int delta)
        => new(0, 0, // links, top
               rect.Width - delta, // w/ delta
               rect.Height - delta); // h/delta

    //Size
    /// <summary>
    /// Size => Abmessungen (Vector64)
    /// https://learn.microsoft.com/de-de/dotnet/api/system.runtime.intrinsics.vector64?view=net-8.0
    /// </summary>
    public static Vector64<int> ToVector(this Size s)
        => Vector64.Create(s.Width, s.Height);



    /// <summary>
    /// Alle BBoxen in Span müssen bezüglich des gleichen KS sein
    /// </summary>
    public static Rechteck EinRahmung(this Span<Rechteck> bBoxen)
    {
        // An empty span throws here; the first box seeds both corners, so a single box is returned
        // unchanged.
        ref Rechteck b0 = ref bBoxen[0];
        Vector128<double> untenLinks = Vector128.Create(b0.Xmin, b0.Ymin);
        Vector128<double> obenRechts = Vector128.Create(b0.Xmax, b0.Ymax);

        for (int i = 1; i < bBoxen.Length; i++)
        {
            ref Rechteck bi = ref bBoxen[i];
            // Lane 0 carries x and lane 1 carries y, so one Min and one Max update both axes at
            // once.
            untenLinks = Vector128.Min(untenLinks, Vector128.Create(bi.Xmin, bi.Ymin));
            obenRechts = Vector128.Max(obenRechts, Vector128.Create(bi.Xmax, bi.Ymax));
        }

        // The arguments go in as Xmin, Xmax, Ymin, Ymax, so boxes x 0..2, y 0..1 and x 1..5, y
        // -3..0 give x 0..5, y -3..1.
        return new(untenLinks[0], obenRechts[0], untenLinks[1], obenRechts[1]);
    }
}
