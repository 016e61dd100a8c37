/*
 * Describes bar diameters: implementers expose Dmsr, and the default Querschnittsflaeche passes it
 * to Kreisbogen.Kreisflaeche. Static helpers read a default from the first standard mapping,
 * compare a diameter against AutoStabzufuehrungMaxMap, compute half the difference of two
 * diameters and select Dmsr generically.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using Microsoft.CodeAnalysis;

namespace Melmeren
{
    public partial interface IStabdurchmesser
    {
        float Dmsr { get; }

        double Querschnittsflaeche()
            => Kreisbogen.Kreisflaeche(Dmsr);

        #region static:

        /// <summary>
        /// Read once, when the interface's static members are initialized; Default then picks the
        /// AstmZoll or IsoMM field of this entry.
        /// </summary>
        private static RebarMapAstmToISO DefaultMapAstmToISO { get; } = Rundstahlmasz.Standardzuordnungen[0];

        public static float Default(bool imperial)
            => imperial
            ? DefaultMapAstmToISO.Dmsr.AstmZoll
            : DefaultMapAstmToISO.Dmsr.IsoMM;


        public static bool ManuelleStabzufuehrung(float stabdmsr)
            => BamTeppich.Dmsrbereich.AutoStabzufuehrungMaxMap
                .Dmsr.CompareToDmsr(stabdmsr) < 0;


        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static double Querschnittsflaeche(double dmsr)
            => Kreisbogen.Kreisflaeche(dmsr);


        /// <returns><paramref name="defaultreturn"/> wenn der Vergleich von
        /// <paramref name="dmsrLHS"/> mit <paramref name="dmsrRHS"/> nicht 
        /// <paramref name="ergebnisziel"/> entspricht.
        ///</returns>
        internal static double Radialversatz
        (
            float dmsrLHS, float dmsrRHS,
            Vorzeichen ergebnisziel,
            [ConstantExpected]double defaultreturn
        )
        {
            // float.CompareTo yields -1, 0 or 1 and must equal the cast ergebnisziel; e.g. 20
            // against 16 gives 1, so only a target of value 1 reaches the subtraction, returning
            // 2.
            if (dmsrLHS.CompareTo(dmsrRHS) != (sbyte)ergebnisziel)
                return defaultreturn;

            return (dmsrLHS - dmsrRHS) / 2d;
        }
        /// <summary>
        /// einfacher Delegat zum nutzen des .Dmsr Feldes mit Steuerrelevanten Stabdmsr.
        /// </summary>
        public static float DmsrSelektor<T>(T instanz) 
            where T : IStabdurchmesser
            => instanz.Dmsr;
        #endregion static?
    }
}
