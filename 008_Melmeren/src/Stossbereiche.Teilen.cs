namespace Melmeren;

/// <summary>Teilt Bewehrungsfeldfamilien an Teppichgrenzen und Sollstößen: Umriss, Stäbe und Löcher auf beide Seiten verteilt.</summary>
internal static class Feldfamilienteilung
{
    /// <summary>
    /// Verteilt die Stäbe und Normallöcher der <paramref name="quelle"/> auf die beiden <paramref name="teile"/>. Stäbe, die die Schnittlinie
    /// kreuzen, werden an ihr geteilt; das Stück auf der Seite <paramref name="uebergreiferteil"/> reicht um <paramref name="uebergreifung"/> über sie
    /// hinaus (bis höchstens zum Stabende).
    /// </summary>
    internal static BamBewehrungsfeldfamilie[] Verteilen(BamBewehrungsfeldfamilie quelle, Bewehrungsfeld[] teile, List<int> geschnitteneLoecher,
        ReadOnlySpan<Linie> schnittkanten, double uebergreifung = 0, int uebergreiferteil = 0)
    {
        if (teile.Length < 2) return [quelle];
        var a = new BamBewehrungsfeldfamilie(teile[0], [], new List<Polygon>(), new List<Polygon>(quelle.Uberrollloecher ?? []));
        var b = new BamBewehrungsfeldfamilie(teile[1], [], new List<Polygon>(), new List<Polygon>(quelle.Uberrollloecher ?? []));
        var rahmenA = teile[0].Rahmen();
        bool InA(OrthoStab s) => s.Mitte().IsIm(teile[0], true, in rahmenA);
        foreach (var stab in quelle.Staebe ?? [])
        {
            double schnitt = double.NaN;
            foreach (var kante in schnittkanten)
                if (stab.Schneidet(in kante, out var p)) { schnitt = stab.IsVert ? p.Y : p.X; break; }
            if (double.IsNaN(schnitt) || schnitt <= stab.Laengsmin || schnitt >= stab.Laengsmax)
            {
                (InA(stab) ? a : b).Staebe.Add(stab);
                continue;
            }
            var (unten, oben) = stab.TeilenAm(schnitt);
            bool untenInA = InA(unten);
            // Das Stück im Übergreiferteil wird über die Schnittstelle hinaus verlängert.
            if ((untenInA ? 0 : 1) == uebergreiferteil) unten = stab.TeilenAm(Math.Min(stab.Laengsmax, schnitt + uebergreifung)).stabA;
            else oben = stab.TeilenAm(Math.Max(stab.Laengsmin, schnitt - uebergreifung)).stabB;
            (untenInA ? a : b).Staebe.Add(unten);
            (untenInA ? b : a).Staebe.Add(oben);
        }
        Teppichgrenze.NormalloecherZuordnen(quelle.Normalloecher ?? [], geschnitteneLoecher, a, false, b, in rahmenA);
        return [a, b];
    }
}

public sealed partial class Teppichgrenze
{
    /// <summary>Teilt die Feldfamilie an der Grenze; kreuzende Stäbe werden ohne Übergreifung geteilt.</summary>
    internal BamBewehrungsfeldfamilie[] Teile(BamBewehrungsfeldfamilie familie, Hauptrichtung stabricht, int iLage)
    {
        var teile = Polygon_.Teilen_(familie.Umriss, new OrthoLinie(Grenze.P0, Grenze.P1, stabricht != Hauptrichtung.XSI), out var geschnitten, familie.Normalloecher);
        return Feldfamilienteilung.Verteilen(familie, teile.ToArray(), geschnitten, [Grenze]);
    }
}

public sealed partial class Sollstoss
{
    /// <summary>Der Stoßstreckenzug ohne die beiden Übergreifungszeigerknoten an seinen Enden.</summary>
    internal ReadOnlySpan<Punkt> Hauptstreckenzug()
        => Stossstreckenzug.Length >= MinKnotenanzahlEinesGesamtstosszugs ? Stossstreckenzug.AsSpan(1, Stossstreckenzug.Length - UebergreifungszeigerGesamtbeitragZurKnotenanzahl) : Stossstreckenzug;

    /// <summary>
    /// Teilt die Feldfamilie am Stoß. Gekreuzte Stäbe des Teils, in den der Übergreifungszeiger weist (im Gegenuhrzeigersinn der zweite),
    /// reichen um die <paramref name="uebergreifung"/> in den anderen Teil.
    /// </summary>
    internal BamBewehrungsfeldfamilie[] Teile(BamBewehrungsfeldfamilie familie, Hauptrichtung stabricht, int iLage, float uebergreifung)
    {
        var zug = Hauptstreckenzug().ToArray();
        if (zug.Length < 2) return [familie];
        var teile = Polygon_.Teilen_(familie.Umriss, zug.AsSpan(), out var geschnitten, familie.Normalloecher);
        var kanten = new Linie[zug.Length - 1];
        for (int i = 1; i < zug.Length; i++) kanten[i - 1] = new(zug[i - 1], zug[i]);
        var geschnitteneIndizes = geschnitten.ConvertAll(i => (int)i);
        return Feldfamilienteilung.Verteilen(familie, teile, geschnitteneIndizes, kanten, uebergreifung, UebergreifungszeigerImGUZS ? 1 : 0);
    }

    /// <summary>
    /// Überführt den Stoßstreckenzug wie die Bewehrungsfelder vom Gesamt- ins Lagensystem (Drehung um den Ursprung); spiegelt die Drehung
    /// (negative Determinante), wechselt die Zeigerseite.
    /// </summary>
    internal static void GKSzuLSKS(Punkt[] streckenzug, ref bool uebergreifungszeigerImGUZS, Bewehrungsfeld aussenumriss, int iLage)
    {
        var matrix = aussenumriss.AchsenMatrixGKSzuLSKS(iLage);
        matrix.Transformiere2D(streckenzug);
        if (matrix.Determinante() < 0) uebergreifungszeigerImGUZS = !uebergreifungszeigerImGUZS;
    }
}

public sealed partial class BamSollstoss
{
    /// <summary>Je Stoß der Index der Bewehrungsfeldfamilie, durch deren Außenumriss seine Stoßlinie läuft: die Mitte ihres ersten Abschnitts ohne Übergreifungszeiger liegt darin (ungültig, wenn in keiner).</summary>
    internal static Index[] BFUmrissFamilien(int iLage, Sollstoesse stoesse, BamPolyfamilien<Bewehrungsfeld>? familien = null)
    {
        familien ??= BamGlo.Bauteil.Bewehrungsumrisse[iLage];
        var ergebnis = new Index[stoesse.Length];
        for (int k = 0; k < ergebnis.Length; k++)
        {
            ergebnis[k] = Index.DefaultUngueltig();
            var zug = stoesse[k].Stossstreckenzug;
            if (zug is null || zug.Length == 0) continue;
            var linie = stoesse[k].Hauptstreckenzug();
            var probe = linie.Length > 1 ? new Punkt((linie[0].X + linie[1].X) / 2, (linie[0].Y + linie[1].Y) / 2) : linie[0];
            for (int f = 0; f < familien.Count; f++)
                if (probe.IsIm(familien[f].Aussenumriss)) { ergebnis[k] = f; break; }
        }
        return ergebnis;
    }
}
