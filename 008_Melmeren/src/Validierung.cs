/*
 * Checks single input values (slab thickness against cover and bar diameters, lap length, bar
 * length, mass per metre, total mass, band offset) against fixed or configured limits. Each
 * Aufgabenbericht check returns a report built from a case number and translated texts when the
 * value fails, and a parameterless Aufgabenbericht when it passes. The list extensions then work
 * on collected reports: EnthaeltFehler looks for any error, and ReplaceOrAddCase keeps at most one
 * BamTepPruefungsbericht per case key.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Melmeren
{
    public static partial class  Validierung
    {
        /// <summary>
        /// Requires Dicke of at least 69 and a Bezugsmasz that is not NaN.
        /// </summary>
        internal static bool PlattenbezugOkay(PlattenbezogenesMasz<float, double> mitHkoteOK) => mitHkoteOK.Dicke >= 69f && !double.IsNaN(mitHkoteOK.Bezugsmasz);


        public static Aufgabenbericht Plattendicke(PlattenbezogenesMasz<float, (float BetonunterseiteLinks, float BetonunterseiteRechts)> mitBetondeckungen,
            InlineSammlung4<float> lagenGrundbewStabdmsrn, float ruettelgasseBeiWand = 0)
        {
            float lagenGrundGes = 0;

            // Sums all four layer diameters. A zero diameter defaults to 8 and is also written
            // back into lagenGrundbewStabdmsrn.
            for (int i = 0; i < 4; i++)
            {
                var stda = lagenGrundbewStabdmsrn[i];

                if (stda == 0)
                    lagenGrundbewStabdmsrn[i] = stda = 8;

                lagenGrundGes += stda;
            }


            // A zero cover on either side defaults to 35. `with` builds a changed copy, which
            // replaces the local parameter value.
            if (mitBetondeckungen.Bezugsmasz.BetonunterseiteLinks == 0)
                mitBetondeckungen = mitBetondeckungen with { Bezugsmasz = (35, mitBetondeckungen.Bezugsmasz.BetonunterseiteRechts) };
            if (mitBetondeckungen.Bezugsmasz.BetonunterseiteRechts == 0)
                mitBetondeckungen = mitBetondeckungen with { Bezugsmasz = (mitBetondeckungen.Bezugsmasz.BetonunterseiteLinks, 35) };


            // Example: both covers 0 become 35 + 35, and four zero diameters become 4 × 8 = 32, so
            // soll = 102. A Dicke of 100 then gives case 1.
            float soll = mitBetondeckungen.Bezugsmasz.BetonunterseiteLinks + mitBetondeckungen.Bezugsmasz.BetonunterseiteRechts
                  + lagenGrundGes;

            if (soll > mitBetondeckungen.Dicke)
                return new Aufgabenbericht(1, BamSprache.Uebersetzung(693), BamSprache.Uebersetzung(40));

            // The gap check runs only for a positive ruettelgasseBeiWand, so the default 0 skips
            // it. Example: Dicke 110 and soll 102 leave 8, and a gap of 20 gives case 2.
            if (ruettelgasseBeiWand > 0 && mitBetondeckungen.Dicke - soll < ruettelgasseBeiWand)
                return new Aufgabenbericht(2, BamSprache.Uebersetzung(889), BamSprache.Uebersetzung(40));

            return new Aufgabenbericht();
        }



        public static bool BetondeckungOK(float betondeckungMM)
        => ABaunorm.AllerBetondeckungsgrenze.Miteinschliesst(betondeckungMM);




        public static Aufgabenbericht Uebergreifungslaenge(int iLage, float lapLenMM)
        {
            // The length must convert into a short and lie inside IStab.Uebergreifungslaenge.
            // Failing either gives case 3, whose second text shows the entered value to three
            // decimals, in inches when Imperialeinheiten is set and otherwise in mm.
            if (!lapLenMM.CastToInt32(0.5).TryConvertTo(out short lapLenMMInt) || !IStab.Uebergreifungslaenge.Miteinschliesst(lapLenMMInt))
                return new Aufgabenbericht(3, BamLage.Seite_Bew_InRichtTxt(iLage, true) + " " + Environment.NewLine + Aufgabenbericht.ErrorInfo(713, IStab.Uebergreifungslaenge.Min, IStab.Uebergreifungslaenge.Max, Einheiten.LaengeneinheitStufePaar()),
                    BamSprache.Uebersetzung(719) + ": " + (BamGlo.Imperialeinheiten ? (lapLenMM * Einheiten.FactorMmToIn).ToStringEN(3) + " in" : lapLenMM.ToStringEN(3) + " mm"));

            return new Aufgabenbericht();
        }

        public static Aufgabenbericht Stablaenge(float laengeMM)
        {
            // Both bounds are inclusive: at least 4700 mm and at most the configured machine
            // length.
            if (laengeMM < 4.7f * 1000 || laengeMM > BamGlo.Einstell.BamMaschine.Laenge)

                return new Aufgabenbericht(4, Aufgabenbericht.ErrorInfo(711, 4.7f * 1000, BamGlo.Einstell.BamMaschine.Laenge, Einheiten.LaengeneinheitStufePaar()), BamSprache.Uebersetzung(717));

            return new Aufgabenbericht();
        }

        /// <summary>
        /// Accepts 0 to 50 mm inclusive.
        /// </summary>
        public static bool StabquerAusrichtungstoleranzOK(double toleranzMM)
        => toleranzMM >=0 && toleranzMM <= 50;


        public static Aufgabenbericht RollenLineareDichte(double masseKgProM)
        {
            // The check always uses the stored kg/m limits. The conversion below changes only the
            // limits shown in the message.
            if (masseKgProM < BamTeppich.RollenmasseProMlenBereich.Min || masseKgProM > BamTeppich.RollenmasseProMlenBereich.Max)
            {
                float max = BamTeppich.RollenmasseProMlenBereich.Max;
                float min = BamTeppich.RollenmasseProMlenBereich.Min;
                string c = string.Empty;

                if (BamGlo.Imperialeinheiten)
                {
                    // Dividing by 1.4882 turns kg/m into lb/ft, since one lb/ft is about 1.488
                    // kg/m.
                    max /= 1.4882f;
                    min /= 1.4882f;
                    c = "lb/ft";
                }

                return new Aufgabenbericht(5, BamSprache.Uebersetzung(921, min, max).Replace("kg/m", c), BamSprache.Uebersetzung(919));
            }

            return new Aufgabenbericht();
        }

        public static Aufgabenbericht Teppichmasse(double masseKg)
        {
            if (masseKg < BamTeppich.Massenbereich.Min || masseKg > BamTeppich.Massenbereich.Max)
            {
                float max = BamTeppich.Massenbereich.Max;
                float min = BamTeppich.Massenbereich.Min;
                string c = string.Empty;

                if (BamGlo.Imperialeinheiten)
                {
                    // Multiplying by 2.2046227 turns kg into lb for the message only.
                    max *= 2.2046227f;
                    min *= 2.2046227f;
                    c = "lb";
                }

                return new Aufgabenbericht(6, BamSprache.Uebersetzung(921, min, max).Replace("kg", c), BamSprache.Uebersetzung(919));
            }

            return new Aufgabenbericht();
        }





        /// <summary>
        /// Inclusive range test that BandoffsetVomStabende turns into case 7.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal static bool BandoffsetVomStabendeOK(float bandoffsetVomStabendeMM)
            => BamMaschinendaten.BandoffsetVomStabende.Min <= bandoffsetVomStabendeMM && BamMaschinendaten.BandoffsetVomStabende.Max >= bandoffsetVomStabendeMM;


        internal static Aufgabenbericht BandoffsetVomStabende(float bandoffsetVomStabende)
        {
            if (!BandoffsetVomStabendeOK(bandoffsetVomStabende))
                return new Aufgabenbericht(7, Aufgabenbericht.ErrorInfo(1770, BamMaschinendaten.BandoffsetVomStabende.Min, BamMaschinendaten.BandoffsetVomStabende.Max, Einheiten.LaengeneinheitStufePaar()), BamSprache.Uebersetzung(1005));

            return new Aufgabenbericht();
        }






        /// <summary>
        /// Returns at the first report whose IsFehler is true. An empty list gives false.
        /// </summary>
        public static bool EnthaeltFehler(this List<Aufgabenbericht> vf)
        {
            for (int i = 0; i < vf.Count; i++)
            {
                if (vf[i].IsFehler())
                    return true;
            }

            return false;
        }



        /// <summary>
        /// Removes only the first entry with the same Fall.Item2, then adds err only if its
        /// Fall.Item1 is positive. A case value of 0 or less therefore just clears that key.
        /// </summary>
        internal static void ReplaceOrAddCase(this List<BamTepPruefungsbericht> fehler, BamTepPruefungsbericht err)
		{
            for (int i = 0; i < fehler.Count; i++)
            {
                if (fehler[i].Fall.Item2 == err.Fall.Item2)
                {
                    fehler.RemoveAt(i);
                    break;
                }
            }

            if (err.Fall.Item1 > 0)
                fehler.Add(err);
        }

        /// <summary>
        /// gibt true wenn warning oder fehler
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool IsFehler(this BamTepPruefungsbericht bericht, bool defaultreturnBeiNull)
        => bericht == null ? defaultreturnBeiNull : (sbyte)bericht.Fall.Item1 > 1;

        /// <summary>
        /// The opposite of IsFehler for non-null reports: case values below 2 count as no error.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool IsNullOrKeinFehler(this BamTepPruefungsbericht bericht)
         => bericht == null || (sbyte)bericht.Fall.Item1 < 2;



        /// <summary>
        /// Forwards to the static Aufgabenbericht.IsNullOrProblemlos so it can be called as an
        /// extension method.
        /// </summary>
        public static bool IsNullOrProblemlos(this Aufgabenbericht bericht) => Aufgabenbericht.IsNullOrProblemlos(bericht);
    }
}
