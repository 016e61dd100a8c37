/*
 * Holds the steel and concrete grade names, their default indices and the bar diameters for the
 * current design norm in static fields. Load takes these from the project's norm object when its
 * code matches, and otherwise from a new one. In imperial mode with ACI318_14_Imperial it uses the
 * ASTM and PSI lists instead. Setting AktuelleNorm to a different norm reloads everything.
 */
using System.Linq;
using Melmeren;
using SuperControls;

namespace ZalbeVel
{
    internal static class NormMgr
    {
        public static ReadOnlyArray<string> Stahlbezeichnungen = ReadOnlyArray<string>.Empty;
        public static ReadOnlyArray<string> Betonbezeichnungen = ReadOnlyArray<string>.Empty;
        public static ReadOnlyArray<float> BarDiams = ReadOnlyArray<float>.Empty;
        private static Norm mj;

        public static Norm AktuelleNorm
        {
            get => mj;
            set
            {
                // Only a real change triggers a reload. Passing setzeAktuelleNorm false keeps Load
                // from setting this property again.
                var normChanged = value != mj;
                mj = value;
                if (normChanged)
                    Load(value, Imperialeinheiten, setzeAktuelleNorm: false);
            }
        }

        /// <summary>
        /// Here mj still holds the default norm, so Load's assignment to AktuelleNorm sees no
        /// change and starts no nested reload.
        /// </summary>
        static NormMgr() => Load(AktuelleNorm, Imperialeinheiten);

        public static int StahlgueteIndex;
        public static int BetongueteIndex;

        static bool Imperialeinheiten => Gl.AktuellesProjekt == null ? PreSettings.Imperialeinheiten : Gl.AktuellesProjekt.Imperialeinheiten;

        public static void FillNormCombos(Norm norm, SuperCombo steelQualityNamesCombo, SuperCombo concreteQualityCombo, bool imperialeinheiten = false)
        {
            // Load also makes norm the current norm, so filling the combos switches AktuelleNorm,
            // with imperial mode off unless the caller asks for it.
            Load(norm, imperialeinheiten);
            Control_.FillCombo(steelQualityNamesCombo, Stahlbezeichnungen, StahlgueteIndex);
            Control_.FillCombo(concreteQualityCombo, Betonbezeichnungen, BetongueteIndex);
        }

        internal static bool Load(Norm norm, bool imperialeinheiten, bool setzeAktuelleNorm = true)
        {
            // A changed norm runs a nested Load with the project's imperial setting. The steps
            // below then overwrite its results using this call's flag.
            if (setzeAktuelleNorm)
                AktuelleNorm = norm;

            var newedNorm = false;
            var baunorm = BamGlo.Projekt?.Baunorm;
            if (baunorm?.Code != norm)
            {
                baunorm = ABaunorm.New(norm);
                newedNorm = true;
            }

            var imperialeinheitenActivated = imperialeinheiten && norm is Norm.ACI318_14_Imperial;
            StahlgueteIndex = (int)baunorm.DefaultStahlgueteIndex;
            BetongueteIndex = (int)baunorm.DefaultBetongueteIndex;

            var stahlbez = imperialeinheitenActivated
                ? ACI_318m.StahlbezeichnungenASTM
                : baunorm.Stahlbezeichnungen();

            var betonbezeICHN = imperialeinheitenActivated ? ACI_318m.BetonbezeichnungenPSI : baunorm.Betonbezeichnungen();
            
            // The list is replaced only for a new norm object or changed contents, so an unchanged
            // list keeps its existing instance.
            if (newedNorm || Stahlbezeichnungen is null || !stahlbez.SequenceEqual(Stahlbezeichnungen))
                Stahlbezeichnungen = stahlbez.ToArray().AsReadOnlyArray();

            BarDiams = imperialeinheitenActivated ? Rundstahlmasz.DmsrnAstm : baunorm.Dmsrn;

            if (newedNorm || Betonbezeichnungen is null || !betonbezeICHN.SequenceEqual(Betonbezeichnungen))
                Betonbezeichnungen = betonbezeICHN.ToArray().AsReadOnlyArray();

            return true;
        }
    }
}
