/*
 * Bundles the import's geometry inputs: an arc segment edge length with its suggested segment
 * count, a unit factor, and length precision data.
 */
#nullable enable
using Melmeren;

namespace ZalreTix
{
    internal readonly record struct Geometrieverarbeitungsnuetzlichen(
        Mengenkomponente<double, int> Bogensegmentkantenlaenge,
        double Einheitenfaktor,
        Genauigkeitsdaten LaengenmaszGenakt)
    {
        public double MinBogensegmentkantenlaenge => Bogensegmentkantenlaenge.Einzel;
        public int BogensegmentanzahlVorschlag => Bogensegmentkantenlaenge.Anzahl.Wert;
    }
}
