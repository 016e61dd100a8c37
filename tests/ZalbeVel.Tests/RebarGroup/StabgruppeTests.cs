/*
 * Creates rebar groups as figures in a fresh vdDocument with Stabgruppe.Create. It checks that
 * reading a figure back gives the same BamStabgruppe, and that NeusetzenAus rewrites bar count,
 * diameter and spacing. xUnit builds a new instance for each test, so the constructor sets up the
 * program state before every test.
 */
using Melmeren;
using MiviTro.Professional.vdObjects;
using RebarGroup;
using SharedVDraw;
using Xunit;
using ZalbeVel.Tests.Melmeren;

namespace ZalbeVel.Tests.Stabgruppen;

[Collection(nameof(Programmzustand))]
public class StabgruppeTests
{
    public StabgruppeTests() => Programmzustand.Herstellen();

    [Fact]
    public void GezeichneteStabgruppeWirdAlsDieselbeBamStabgruppeGelesen()
    {
        // Trapez: 5 Stäbe Ø12 im Abstand 150, am ersten Stab 0..2000, am letzten 100..2400, gedreht und verschoben.
        var sg = new BamStabgruppe(12f, 0, 600, 2000, 0, 2400, 100, 150, true, offset: new Punkt(1000, 500), inklination: Math.PI / 6);
        var doc = new vdDocument();

        // The group's orientation matrix carries the rotation and offset into the figure; 3 comes
        // back as ElemLfdNr.
        var figur = Stabgruppe.Create(doc, sg, doc.ActiveLayer, default, 3, sg.Orientierungsmatrix().ToMatrix());
        var gelesen = figur.BamStabgrp(true, Bool.True);

        Assert.Same(figur, doc.Model.Entities[doc.Model.Entities.Count - 1]);
        // 10 points are two per bar for the 5 bars.
        Assert.Equal((5, 10, 12f, 150d, 3), (figur.Stabanzahl, figur.points.Count, figur.Dmsr(), figur.Stababstand(), figur.ElemLfdNr()));
        Assert.Equal((sg.Stabanzahl, sg.Dmsr, sg.Quermin, sg.Quermax), (gelesen.Stabanzahl, gelesen.Dmsr, gelesen.Quermin, gelesen.Quermax));
        Assert.Equal((sg.LaengsminQmin, sg.LaengsmaxQmin, sg.LaengsminQmax, sg.LaengsmaxQmax),
                     (gelesen.LaengsminQmin, gelesen.LaengsmaxQmin, gelesen.LaengsminQmax, gelesen.LaengsmaxQmax));
        // Angle and offset pass through a matrix and back, so they are compared to 9 digits and
        // after rounding to 6 places.
        Assert.Equal(Math.PI / 6, gelesen.QuerrichtungsInklination, 9);
        Assert.Equal((1000d, 500d), (Math.Round(gelesen.Offset.X, 6), Math.Round(gelesen.Offset.Y, 6)));
        // Der mittlere Stab liegt auf halbem Weg zwischen den Schenkeln: 50..2200 lang.
        Assert.Equal(2150d, figur.Stablaenge(2), 6);
        // The two bar ranges differ in length, so the trapezoid is not a parallelogram.
        Assert.False(figur.IsParallelogrammOrStabOrPunkt());
        // The pen colour follows the diameter through BamFarben.Stab_ISO.
        Assert.Equal(BamFarben.Stab_ISO(12).ToArgb(), figur.PenColor.SystemColor.ToArgb());
    }

    [Fact]
    public void NeusetzenAusBamStabgruppeSchreibtStabanzahlUndBewehrungInDieXProperties()
    {
        var doc = new vdDocument();
        var figur = Stabgruppe.Create(doc, new BamStabgruppe(10f, 0, 300, 1000, 0, 1000, 0, 150, true), doc.ActiveLayer, default);

        // Cross range 0..1000 at spacing 200 gives 1000 / 200 + 1 = 6 bars.
        figur.NeusetzenAus(new BamStabgruppe(16f, 0, 1000, 500, 0, 500, 0, 200, true));

        Assert.Equal((6, 6, 16f, 200d), (figur.Stabanzahl, figur.GetXPropInt("pc"), figur.Dmsr(), figur.Stababstand()));
        // Both bars span 0..500, so the group counts as a parallelogram and the total is 6 × 500 =
        // 3000.
        Assert.True(figur.IsParallelogrammOrStabOrPunkt());
        Assert.Equal(6 * 500d, figur.GesamtStablaenge(), 6);
    }
}
