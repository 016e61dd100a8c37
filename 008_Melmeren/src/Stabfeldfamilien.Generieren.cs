using System.Globalization;

namespace Melmeren
{
    public sealed partial class Stabfeldfamilien
    {
        /// <summary>Je Stabfamilie die Drehung ihrer Stäbe aus den Feldachsen ins GKS (<see cref="BamBauteil.InFeldachsen"/>), leer ohne <see cref="Generieren"/>.</summary>
        public Matrix4x4[] Drehmatrizen = [];

        /// <summary>
        /// Erzeugt je Bewehrungsfeldfamilie der Lage eine Stabfamilie: das Feld wird in seinen Achsen (<see cref="BamBauteil.InFeldachsen"/>) mit
        /// der Bewehrung des Feldes (sonst der Grundbewehrung) in Stabrichtung der Lage gefüllt, ohne Löcher und Überrolllöcher; die Stäbe bleiben
        /// in den Feldachsen, <see cref="Drehmatrizen"/> dreht sie ins GKS. <paramref name="zentrieren"/> verteilt den Rest auf beide Ränder,
        /// <paramref name="gerundet"/> rundet die Stabknoten; mit <paramref name="schreibDatei"/> wird danach die Monodatei geschrieben.
        /// </summary>
        public void Generieren(int iLage, bool zentrieren, Bool gerundet, bool schreibDatei)
        {
            Lage = iLage;
            Stabfamilien = [];
            BFUmrFamilientrefferBeimGenerieren = [];
            bool isVert = BamLage.IsETA(iLage);
            var richtung = new Winkel<float>(BamLage.Hauptrichtungswinkel(iLage), true);
            var familien = BamGlo.Bauteil.Bewehrungsumrisse[iLage].Clone();
            Drehmatrizen = BamBauteil.InFeldachsen(familien, iLage);
            for (int k = 0; k < familien.Count; k++)
            {
                var familie = familien[k];
                var bew = familie.Aussenumriss.GetBewehrung(iLage);
                var linien = familie.Aussenumriss.FillOrthoLines(Flaechenbew.AbstandRunden((double)bew.Abstand), 0d, richtung,
                    familie.Normalloecher, familie.Ueberrollloecher, false, default, zentrieren, gerundet);
                var staebe = new List<OrthoStab>(linien.Length);
                foreach (var l in linien)
                    staebe.Add(isVert
                        ? new OrthoStab(bew.Dmsr, l.P0.X, Math.Max(l.P0.Y, l.P1.Y), Math.Min(l.P0.Y, l.P1.Y), true)
                        : new OrthoStab(bew.Dmsr, l.P0.Y, Math.Max(l.P0.X, l.P1.X), Math.Min(l.P0.X, l.P1.X), false));
                Stabfamilien.Add(staebe);
                BFUmrFamilientrefferBeimGenerieren.Add(k);
            }
            if (schreibDatei) Dateischreiben(BamGlo.Bauteil.Lagenordnerpfad(iLage), iLage, BamGlo.Bauteil.Hauptbewehrung);
        }

        /// <summary>
        /// Liest die Monodatei der Lage, wie <see cref="Dateischreiben"/> sie schreibt: vier Kopfzeilen, dann je Familie eine Anzahlzeile und
        /// ihre Stabzeilen (Quer, Längsmin, Längsmax, Durchmesser). Dateien ohne Familienzeilen (Version 11) liest <see cref="DateiLies11"/>.
        /// </summary>
        private bool Dateilesen(string? pfadLage, int iLage)
        {
            if (String_.IsNullOrEmpty(pfadLage)) pfadLage = BamGlo.Bauteil.Lagenordnerpfad(iLage);
            string pfad = Path.Combine(pfadLage!, Dateiname);
            if (!File.Exists(pfad)) return false;
            var zeilen = File.ReadAllLines(pfad, System.Text.Encoding.ASCII);
            if (!Array.Exists(zeilen, z => z.StartsWith(FamilieStabanzahlPraefix, StringComparison.Ordinal))) return DateiLies11(pfadLage, iLage);
            Lage = iLage;
            Stabfamilien = [];
            bool isVert = BamLage.IsETA(iLage);
            var inv = CultureInfo.InvariantCulture;
            List<OrthoStab>? familie = null;
            foreach (var zeile in zeilen)
            {
                if (zeile.StartsWith(FamilieStabanzahlPraefix, StringComparison.Ordinal))
                {
                    Stabfamilien.Add(familie = new List<OrthoStab>(int.Parse(zeile.AsSpan(FamilieStabanzahlPraefix.Length).Trim(), inv)));
                }
                else if (familie is not null && zeile.StartsWith(StabPraefix, StringComparison.Ordinal))
                {
                    var w = zeile.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                    familie.Add(new OrthoStab(float.Parse(w[4], inv), double.Parse(w[1], inv), double.Parse(w[3], inv), double.Parse(w[2], inv), isVert));
                }
            }
            return true;
        }
    }
}

namespace Melmeren
{
    public sealed partial class Stabfeldfamilien
    {
        /// <summary>
        /// Ordnet die Teilstäbe eines an den Feldkanten geteilten Stabes ein: entlang des Stabes (nach <paramref name="koordSelektor"/> ihrer
        /// Anfänge) wechseln Teile im Feld und außerhalb ab, das erste liegt im Feld, wenn <paramref name="erstesTeilImFeld"/>. Die Teile im Feld
        /// kommen nach <paramref name="ausgeschnitten"/>, die übrigen ersetzen den Stab an <paramref name="iStab"/> in <paramref name="quelle"/>;
        /// <paramref name="iStab"/> zeigt danach auf das letzte eingefügte Teil.
        /// </summary>
        private static unsafe void TeilstaebeEinordnen(List<OrthoStab> teile, Span<Punkt> schnittPunkte, bool erstesTeilImFeld, List<OrthoStab> quelle,
            ref int iStab, delegate*<Punkt, double> koordSelektor, List<OrthoStab> ausgeschnitten)
        {
            var geordnet = teile.ToArray();
            var schluessel = new double[geordnet.Length];
            for (int i = 0; i < geordnet.Length; i++) schluessel[i] = koordSelektor(geordnet[i].Pmin());
            Array.Sort(schluessel, geordnet);
            quelle.RemoveAt(iStab);
            int eingefuegt = 0;
            for (int i = 0; i < geordnet.Length; i++)
            {
                if ((i % 2 == 0) == erstesTeilImFeld) ausgeschnitten.Add(geordnet[i]);
                else quelle.Insert(iStab + eingefuegt++, geordnet[i]);
            }
            iStab += eingefuegt - 1;
        }
    }
}
