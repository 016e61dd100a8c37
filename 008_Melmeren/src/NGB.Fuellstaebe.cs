namespace Melmeren
{
    public sealed partial class NichtGrundBewehrung
    {
        /// <summary>
        /// Die Füllstäbe je Stelle im Grundbewehrungsfach: Liste k hält die Stäbe im Abstand k-ten Startoffsets hinter jedem
        /// Grundbewehrungsstab (ab <paramref name="grundbewQuermin"/> im Grundbewehrungsabstand), im Umriss der Nicht-Grundbewehrung und
        /// nach Fächern geordnet. <paramref name="rechteck"/> ist der Rahmen des Umrisses.
        /// </summary>
        private List<OrthoStab>[] FuellstaebeJeStelleBilden(Hauptrichtung stabricht, double grundbewQuermin, FlaechenbewDaten grundbew, out Rechteck rechteck)
        {
            rechteck = Umriss.Rahmen();
            double abstand = (double)grundbew.Abstand;
            bool isVert = stabricht == Hauptrichtung.ETA;
            var offsets = StartoffsetsAbDavorstehendeGrundbewstab(grundbew.Abstand);
            var richtung = new Winkel<float>(isVert ? 90f : 0f, true);
            var ergebnis = new List<OrthoStab>[offsets.Length];
            for (int k = 0; k < offsets.Length; k++)
            {
                // Die Füllroutine zählt ihre Querkoordinate bei senkrechten Stäben als −X ab dem größten X, sonst als Y ab dem kleinsten Y.
                double ziel = grundbewQuermin + offsets[k];
                double start = isVert ? rechteck.Xmax - ziel : ziel - rechteck.Ymin;
                start = ((start % abstand) + abstand) % abstand;
                var linien = Umriss.FillOrthoLines(abstand, start, richtung, null, null, false, default, false, Bool.No);
                var staebe = new List<OrthoStab>(linien.Length);
                foreach (var l in linien)
                    staebe.Add(isVert
                        ? new OrthoStab(Dmsr, l.P0.X, Math.Max(l.P0.Y, l.P1.Y), Math.Min(l.P0.Y, l.P1.Y), true)
                        : new OrthoStab(Dmsr, l.P0.Y, Math.Max(l.P0.X, l.P1.X), Math.Min(l.P0.X, l.P1.X), false));
                staebe.Sort(OrthoLinie.QuerComparison);
                ergebnis[k] = staebe;
            }
            return ergebnis;
        }

        /// <summary>
        /// Ob zwischen den Füllstäben (ihren Querstellen <paramref name="querstellen"/>, aufsteigend) nach spätestens
        /// <see cref="NGBewBase.AnzGBFaecherVorRgasse"/> belegten Grundbewehrungsfächern ein freies Fach folgt, dessen lichte Weite
        /// (Abstand minus Stabdurchmesser) die <paramref name="ruettelgasse"/> erreicht. Ohne Rüttelgasse oder Fachvorgabe ist das immer der Fall.
        /// </summary>
        internal bool RuettelgasseOk(ReadOnlySpan<double> querstellen, Hauptrichtung stabricht, float ruettelgasse, FlaechenbewDaten grundbew,
            double grundbewQuermin, in Rechteck rechteck)
        {
            if (ruettelgasse <= 0 || AnzGBFaecherVorRgasse == 0 || querstellen.IsEmpty) return true;
            double abstand = (double)grundbew.Abstand;
            if (abstand - grundbew.Dmsr < ruettelgasse) return false;
            var (von, bis) = stabricht == Hauptrichtung.ETA ? (rechteck.Xmin, rechteck.Xmax) : (rechteck.Ymin, rechteck.Ymax);
            int belegtInFolge = 0;
            for (double fach = grundbewQuermin + Math.Floor((von - grundbewQuermin) / abstand) * abstand; fach < bis; fach += abstand)
            {
                bool belegt = false;
                foreach (var q in querstellen)
                    if (q > fach && q < fach + abstand) { belegt = true; break; }
                belegtInFolge = belegt ? belegtInFolge + 1 : 0;
                if (belegtInFolge > AnzGBFaecherVorRgasse) return false;
            }
            return true;
        }

        /// <summary>
        /// Das Bewehrungsfeld der Lage, dessen Außenumriss den Umriss enthält (Knoten höchstens <paramref name="toleranz"/> außerhalb zählen als
        /// darin), und seine Stabfamilie aus <paramref name="monoteppich"/> bzw. den Stabfeldern des Bauteils. Die vorberechneten Außenrahmen
        /// (je Familie einer) sortieren Felder vorab aus. Ohne Treffer eine leere Liste und ein ungültiger Index.
        /// </summary>
        public List<OrthoStab> SelektStabfeld(int iLage, out Index bfuFamilie, Stabfeldfamilien? monoteppich, Span<Linie> aussenkantenBewFU,
            Span<Indexoffset> aussenkantenBerBewFU, Span<Rechteck> aussenrahmenBewFU, double toleranz)
        {
            bfuFamilie = Index.DefaultUngueltig();
            var familien = BamGlo.Bauteil.Bewehrungsumrisse[iLage];
            if (double.IsNaN(toleranz)) toleranz = 0;
            var rahmen = Umriss.Rahmen();
            for (int f = 0; f < familien.Count; f++)
            {
                var feld = familien[f].Aussenumriss;
                var feldrahmen = f < aussenrahmenBewFU.Length ? aussenrahmenBewFU[f] : feld.Rahmen();
                if (rahmen.Xmin < feldrahmen.Xmin - toleranz || rahmen.Xmax > feldrahmen.Xmax + toleranz
                    || rahmen.Ymin < feldrahmen.Ymin - toleranz || rahmen.Ymax > feldrahmen.Ymax + toleranz) continue;
                bool drin = true;
                foreach (var p in Umriss.Knoten)
                    if (!p.IsIm(feld, true, in feldrahmen)) { drin = false; break; }
                if (!drin) continue;
                bfuFamilie = f;
                return (monoteppich ?? BamGlo.Bauteil.Stabfelder[iLage])?.Stabfamilie(feld) ?? [];
            }
            return [];
        }
    }

    public sealed partial class NichtGrundBewehrungEinerLage
    {
        /// <summary>
        /// Ob die Füllstäbe jeder Nicht-Grundbewehrung der Lage die Rüttelgasse freilassen (siehe <see cref="NichtGrundBewehrung.RuettelgasseOk"/>).
        /// <paramref name="grundbewAbLageQuermin"/>: die Fächer beginnen am kleinsten Quermaß des Stabfeldes der Lage, sonst bei 0.
        /// </summary>
        public bool RuettelgasseOk(int iLage, Hauptrichtung stabricht, float ruettelgasse, bool grundbewAbLageQuermin)
        {
            var grundbew = BamGlo.Bauteil.Grundbew[iLage].Daten();
            double quermin = 0;
            if (grundbewAbLageQuermin && BamGlo.Bauteil.Stabfelder[iLage] is { } felder)
                foreach (var fam in felder.Stabfamilien)
                    if (fam.Count > 0) { quermin = fam[0].Quer; break; }
            foreach (var ngb in this)
            {
                var fuellstaebe = new List<double>();
                var listen = ngb.FuellstaebeJeStelle(stabricht, quermin, grundbew, out var rechteck);
                foreach (var liste in listen)
                    foreach (var s in liste) fuellstaebe.Add(s.Quer);
                fuellstaebe.Sort();
                if (!ngb.RuettelgasseOk(fuellstaebe.ToArray(), stabricht, ruettelgasse, grundbew, quermin, in rechteck)) return false;
            }
            return true;
        }
    }

    public sealed partial class NichtGrundBewehrung
    {
        internal List<OrthoStab>[] FuellstaebeJeStelle(Hauptrichtung stabricht, double grundbewQuermin, FlaechenbewDaten grundbew, out Rechteck rechteck)
            => FuellstaebeJeStelleBilden(stabricht, grundbewQuermin, grundbew, out rechteck);
    }
}
