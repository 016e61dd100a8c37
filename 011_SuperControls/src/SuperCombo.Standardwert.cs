using System.Globalization;
using System.Numerics;
using Melmeren;

namespace SuperControls
{
    public partial class SuperCombo
    {
        /// <summary>
        /// Setzt den Vorgabewert ins Feld und gibt ihn in der Feldeinheit zurück. NaN nimmt den
        /// SI-Vorgabewert aus <see cref="Control.Tag"/> (z.B. "150"); im imperialen Maßsystem wird
        /// er durch <see cref="FactorImperialToSI"/> geteilt und Längen im Fuß-Zoll-Format gezeigt.
        /// </summary>
        private static TWert SetzeComboboxDefaultwert<TWert, TDefault>(SuperCombo sc, bool imperial, TDefault defaultOrNaN)
            where TWert : IFloatingPointIeee754<TWert>
            where TDefault : IFloatingPointIeee754<TDefault>
        {
            double wert = TDefault.IsNaN(defaultOrNaN)
                        ? Zahlen_.Parse<double>(sc.Tag?.ToString() ?? string.Empty, 0d)
                        : double.CreateChecked(defaultOrNaN);
            if (imperial && double.TryParse(sc.FactorImperialToSI, NumberStyles.Any
                                          , BamGlo.InvariantCulture.NumberFormat, out double faktor))
            {
                wert /= faktor;
                if (sc.FactorImperialToSI == "25.4")
                    sc.ComboBoxErneutSetzen(LaengeIn2Einheiten.ImperialLaengenformat_Zolleingabe(wert));
                else if (sc.FactorImperialToSI == "0.3048")
                    sc.ComboBoxErneutSetzen(LaengeIn2Einheiten.ImperialLaengenwert((wert, true)).ToImperialLaengenFormat());
                else
                    sc.SetzeZahl(wert);
                return TWert.CreateChecked(wert);
            }
            sc.SetzeZahl(wert);
            return TWert.CreateChecked(wert);
        }

        /// <summary>
        /// Bei einem imperialen Längenfeld gibt <paramref name="xmlStrVorbereiter"/> die Funktion,
        /// die den Feldtext für die XML-Datei aufbereitet (Zoll: ohne Zollzeichen, Fuß: mit Fußzeichen).
        /// </summary>
        public unsafe bool IsImperialLaengenfeld(bool isImperial, out delegate*<string, string> xmlStrVorbereiter)
        {
            xmlStrVorbereiter = null;
            if (!IsImperialLaengenfeld(isImperial))
                return false;
            if (FactorImperialToSI == "25.4")
                xmlStrVorbereiter = &FootInchFractionSys.FormatInchForXml;
            else
                xmlStrVorbereiter = &FootInchFractionSys.FormatFootForXml;
            return true;
        }
    }
}
