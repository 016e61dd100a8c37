using Melmeren;
using MiviTro.Geometry;
using MiviTro.Professional.vdCollections;
using MiviTro.Professional.vdObjects;
using MiviTro.Professional.vdPrimaries;
using OneOf;

namespace SharedVDraw
{
    public static partial class VDrawExtensions
    {
        /// <summary>
        /// Wählt ein Objekt aus, nach seinem Typ: das letzte Glied hält jedes andere gewählte Objekt (null bei Abbruch).
        /// </summary>
        public static OneOf<T0, T1, vdFigure> Benutzerauswahl<T0, T1>(this vdDocument doc, string prompt = null)
            where T0 : vdFigure where T1 : vdFigure
            => doc.Benutzerauswahl(out _, prompt) switch
            {
                T0 t0 => OneOf<T0, T1, vdFigure>.FromT0(t0),
                T1 t1 => OneOf<T0, T1, vdFigure>.FromT1(t1),
                var sonst => OneOf<T0, T1, vdFigure>.FromT2(sonst),
            };

        /// <inheritdoc cref="Benutzerauswahl{T0, T1}(vdDocument, string)"/>
        public static OneOf<T0, T1, T2, vdFigure> Benutzerauswahl<T0, T1, T2>(this vdDocument doc, out gPoint geklickterPt, string prompt = null)
            where T0 : vdFigure where T1 : vdFigure where T2 : vdFigure
            => doc.Benutzerauswahl(out geklickterPt, prompt) switch
            {
                T0 t0 => OneOf<T0, T1, T2, vdFigure>.FromT0(t0),
                T1 t1 => OneOf<T0, T1, T2, vdFigure>.FromT1(t1),
                T2 t2 => OneOf<T0, T1, T2, vdFigure>.FromT2(t2),
                var sonst => OneOf<T0, T1, T2, vdFigure>.FromT3(sonst),
            };

        /// <summary>
        /// Wählt ein Objekt aus, nach seinem Typ; ist es keiner der Typen (oder bei Abbruch), hält das letzte Glied null.
        /// </summary>
        public static OneOf<T0, T1, T2, T3> Benutzerauswahl<T0, T1, T2, T3>(this vdDocument doc, out gPoint geklickterPt, string prompt = null)
            where T0 : vdFigure where T1 : vdFigure where T2 : vdFigure where T3 : vdFigure
            => doc.Benutzerauswahl(out geklickterPt, prompt) switch
            {
                T0 t0 => OneOf<T0, T1, T2, T3>.FromT0(t0),
                T1 t1 => OneOf<T0, T1, T2, T3>.FromT1(t1),
                T2 t2 => OneOf<T0, T1, T2, T3>.FromT2(t2),
                var sonst => OneOf<T0, T1, T2, T3>.FromT3(sonst as T3),
            };

        /// <summary>
        /// Die ausgewählten Objekte vom Typ <typeparamref name="TFigure"/>, höchstens die ersten <paramref name="hoechstanzahl"/>;
        /// bei Abbruch leer.
        /// </summary>
        public static vdSelection Benutzerauswahlen<TFigure>(this vdDocument doc, Anzahl<int> hoechstanzahl, string prompt = null)
            where TFigure : vdFigure
        {
            vdSelection auswahl = new();
            vdSelection gewaehlt = doc.GetBenutzerauswahlen(prompt);
            if (gewaehlt is null)
                return auswahl;
            foreach (vdFigure figur in gewaehlt)
                if (figur is TFigure && auswahl.Count < hoechstanzahl.Wert)
                    auswahl.Add(figur);
            return auswahl;
        }
    }
}
