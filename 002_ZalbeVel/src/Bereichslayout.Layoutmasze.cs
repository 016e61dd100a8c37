using Melmeren;

namespace ZalbeVel
{
    sealed partial class Bereichslayout
    {
        /// <summary>
        /// Sets the size of the whole layout area and where its full width begins; sizes given in
        /// millimetres (<paramref name="inMM"/>) are converted like all other measures.
        /// </summary>
        void SetzeLayoutmasze(double breite, double hoehe, Vektor anfang, bool inMM)
        {
            double faktor = inMM ? Einheitenfaktor : 1;
            Layout = new Abmessungen<double>(breite * faktor, hoehe * faktor);
            Layoutvollbreitenanfang = new Punkt(anfang.X * faktor, anfang.Y * faktor);
        }
    }
}
