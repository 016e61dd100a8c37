using Melmeren;

using MiviTro.Geometry;
using MiviTro.Professional.vdCollections;
using MiviTro.Professional.vdFigures;
using MiviTro.Professional.vdObjects;
using MiviTro.Professional.vdPrimaries;

using SharedVDraw;

namespace ZalbeVel
{
    internal partial class Wandmattenvormontageplan
    {
        /// <summary>
        /// Distance of the hook dimension line from the mats (LHS) and the further length up to the
        /// crane point (RHS); together the shortest length of the lifting chain.
        /// </summary>
        internal readonly record struct Zweiteilsumme(double LHS, double RHS)
        {
            public double Gesamt => LHS + RHS;
            public double OhneRHS() => LHS;
            public Zweiteilsumme Gesamt_(Rechenoperator op, double wert) => this with { RHS = RHS + (sbyte)op * wert };
        }

        /// <summary>Rounding step in inches for a step given in mm (at least 1): 50 mm gives 2 in.</summary>
        static T DifferenzenfolgeMMzuZoll<T>(T mm) where T : System.Numerics.INumber<T> => T.Max(T.One, T.CreateChecked(Math.Round(double.CreateChecked(mm) / Einheiten.FactorInToMm)));

        /// <summary>
        /// The bar the hooks are put on: the <see cref="PfeiferHaken.RegelAnschlagstabtiefenanzahl"/>th
        /// bar from the reference edge that spans all hook positions (<paramref name="hakenbereich"/>),
        /// and its position across the bars. The dimension line sits beyond the reference edge by
        /// the distance of that bar from the edge plus the largest bar spacing there; the chain then
        /// needs at least the span of the hooks. NaN when no bar spans the hooks.
        /// </summary>
        static (double Anschlagsposition, Zweiteilsumme Maszlinienabstand) Anschlagsposition(Span<OrthoStab> staebe, Ablaufgrenze referenzstab,
            (double Anfang, double Ende) maxStababstand, (double Rahmenhoehe, double SchwerpunktY) masze, Grenzwerte<double> hakenbereich)
        {
            if (staebe.IsEmpty) return (double.NaN, default);
            var sortiert = staebe.ToArray();
            Array.Sort(sortiert, (a, b) => a.Quer.CompareTo(b.Quer));
            if (referenzstab == Ablaufgrenze.Ende) Array.Reverse(sortiert);
            for (int i = Math.Min(PfeiferHaken.RegelAnschlagstabtiefenanzahl, sortiert.Length) - 1; i < sortiert.Length; i++)
            {
                var stab = sortiert[i];
                if (stab.Laengsmin > hakenbereich.Min || stab.Laengsmax < hakenbereich.Max) continue;
                double randabstand = Math.Abs(stab.Quer - sortiert[0].Quer) + (referenzstab == Ablaufgrenze.Ende ? maxStababstand.Ende : maxStababstand.Anfang);
                return (stab.Quer, new Zweiteilsumme(randabstand, Math.Max(hakenbereich.Max - hakenbereich.Min, masze.Rahmenhoehe - masze.SchwerpunktY)));
            }
            return (double.NaN, default);
        }

        /// <summary>
        /// Two timber bearers (<see cref="Unterlagholzquerschnitt"/> wide) under the lowest mat, across
        /// its bars at a fifth of its width from either side, reaching
        /// <see cref="Unterlagholzvorsprungslaenge"/> beyond its length on both ends.
        /// </summary>
        static void UnterlagholzEinfuegen(in Abmessungen<double> aussenmasze, in Matrix4x4 kSys, Blockersteller bb)
        {
            double halb = Unterlagholzquerschnitt.Breite / 2;
            foreach (var y in (ReadOnlySpan<double>)[aussenmasze.Breite * 0.2, aussenmasze.Breite * 0.8])
            {
                Span<Punkt3D> ecken = [new(-Unterlagholzvorsprungslaenge, y - halb, 0), new(aussenmasze.Laenge + Unterlagholzvorsprungslaenge, y - halb, 0),
                    new(aussenmasze.Laenge + Unterlagholzvorsprungslaenge, y + halb, 0), new(-Unterlagholzvorsprungslaenge, y + halb, 0)];
                kSys.Transformiere(ecken);
                var holz = new vdPolyline(bb.Doc);
                foreach (var e in ecken) holz.VertexList.Add(new gPoint(e.X, e.Y));
                holz.Flag |= MiviTro.Professional.Constants.VdConstPlineFlag.pliFlagClosed;
                bb.AddEnt(null, holz);
            }
        }

        /// <summary>
        /// One pre-assembly sheet of a pair of wall mats at <paramref name="inspt"/>: the production
        /// layout with its texts, both mats (in installation order, on timber bearers) with the hook
        /// dimensions, the centre of mass and the traverse, scaled into the free area of the sheet,
        /// and the notes (chain length, hook count, mass).
        /// </summary>
        static void ErstellePlan(vdDocument doc, string bezeichnung, gPoint inspt, (Papierformat Papier, int Seite) blatt, BamTeppich teppich, BamTeppich querteppich,
            Linie montagelinie, Teppichgrafiklayer layers, vdLayer planlayoutlayer, vdDocument layoutvorlage)
        {
            bool imperial = doc.IsInImperialUnits();
            float faktorMmZurZEinh = imperial ? Einheiten.FLT_FactorMmToIn : 1f;
            var innenrahmen = PlanlayoutEinfuegen(doc, planlayoutlayer, bezeichnung, inspt, blatt.Papier, faktorMmZurZEinh, out var planlayoutObjekte, out var plankopfAbmZEinh, layoutvorlage);
            if (innenrahmen is null) return;
            foreach (var fig in planlayoutObjekte)
                if (fig is vdPolyline p && p.GetXPropInt("Page") != 0) p.SetXPropInt("Page", blatt.Seite);
            PlanlayoutMgr.VerwalteFertigungsplanTextXProp(planlayoutObjekte, bezeichnung, default, Gl.AktuellesBauteil.GetMaszstabBezeichnung(true));

            var layout = BereichslayoutErmitteln(teppich, querteppich, innenrahmen, imperial, in plankopfAbmZEinh);
            if (layout is null)
            {
                MsgBox.Stop(SprachenMgr.PlanbereichKonnteNichtFestgestelltWerden_(), Planart);
                return;
            }
            var faktor = new Grafikfaktor<double>(layout.RelativMaszstabSkalierfaktor(), faktorMmZurZEinh);
            var (bb, _) = TeppichpaarblockErstellen(teppich, querteppich, layers, in faktor, out var staebe, out var mbTeppich, out var teppichKSys_MM, out var vdTeppichKSys_MM,
                out var mbQuerteppich, out var querKSys_MM, out _, out _);
            using var objekte = new vdSelection();
            var block = bb.Blockreferenz(planlayoutlayer, $"{Stammdateiname}_{teppich.LfdNr}_{querteppich.LfdNr}_{blatt.Seite}", new gPoint());
            objekte.Add(block);

            // Gemeinsamer Schwerpunkt im System der Stammmatte
            var schwerpunktTeppich = teppichKSys_MM.Transformiere(mbTeppich.Linealmasz.ToPunkt3D());
            var schwerpunktQuer = querKSys_MM.Transformiere(mbQuerteppich.Linealmasz.ToPunkt3D());
            double masse = mbTeppich.Masse + mbQuerteppich.Masse;
            var schwerpunktGKS = new Punkt3D((schwerpunktTeppich.X * mbTeppich.Masse + schwerpunktQuer.X * mbQuerteppich.Masse) / masse,
                (schwerpunktTeppich.Y * mbTeppich.Masse + schwerpunktQuer.Y * mbQuerteppich.Masse) / masse, 0);
            var schwerpunkt = teppichKSys_MM.Kehrmatrix().Transformiere(schwerpunktGKS);
            var schwerptAusKombi = new Massenbezug<Punkt>(masse, new Punkt(schwerpunkt.X, schwerpunkt.Y));

            var teppichrahmen = teppich.Rahmen().BoundingBox();
            var querrahmen = querteppich.Rahmen().BoundingBox();
            var paarrahmen = new Rechteck(Math.Min(teppichrahmen.Xmin, querrahmen.Xmin), Math.Max(teppichrahmen.Xmax, querrahmen.Xmax),
                Math.Min(teppichrahmen.Ymin, querrahmen.Ymin), Math.Max(teppichrahmen.Ymax, querrahmen.Ymax));
            var anschlag = AnschlagbemaszungErstellen(teppich, staebe, vdTeppichKSys_MM, in schwerptAusKombi, in paarrahmen,
                (teppichrahmen.Ymin - paarrahmen.Ymin, paarrahmen.Ymax - teppichrahmen.Ymax), planlayoutlayer, imperial, in faktor, objekte);

            // Alles Gezeichnete in den freien Bereich des Blattes schieben
            var box = objekte.GetBoundingBox();
            var rahmen = innenrahmen.BoundingBox;
            var ziel = new gPoint(rahmen.Left + layout.UebrigerLayoutrandraum() + layout.HauptinhaltsinnenabstandZEinh.Links,
                rahmen.Bottom + plankopfAbmZEinh.AliasHoehe + layout.HauptinhaltsinnenabstandZEinh.Unten);
            doc.CommandAction.CmdMove(objekte, box.Min, ziel);

            HinweistexteEinfuegen(doc, imperial, faktorMmZurZEinh, rahmen.Min, in plankopfAbmZEinh, planlayoutlayer, masse, (anschlag.Item1, anschlag.Item2));
            bb.Dispose();
        }
    }
}
