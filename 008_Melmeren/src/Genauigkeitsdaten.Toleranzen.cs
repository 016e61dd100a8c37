using System.Diagnostics.CodeAnalysis;

namespace Melmeren
{
    readonly partial record struct Genauigkeitsdaten
    {
        public const double VernuenftigeLaengentoleranzMM = 0.1;
        public const double VernuenftigeLaengentoleranzMMorZoll = 0.001;
        public const double VernuenftigeToleranzFuerMMorZollorMorFt = 0.001;
        /// <summary>
        /// The 3 places match the 0.001 tolerance above, since 10^-3 = 0.001.
        /// </summary>
        public const byte VernuenftigeAnzNkommastFuerMMorZollorMorFt = 3;
        public const byte VernuenftigeAnzNkommastFuerImperiallaengenwert = 2;
        public const byte MaxAnzNkommastFuerMelmerenDefaultwerte = 2;
        /// <summary>
        /// VernuenftigeAbsToleranzFuerMasse is derived from this, so changing it also changes that
        /// tolerance.
        /// </summary>
        public const byte VernuenftigeAnzNkommastFuerMasse = 2;
        public const byte VernuenftigeAnzNkommastFuerQuerschnittsparameterInAngabeneinheit = 1;
        public const byte _VernuenftigeAnzNkommastFuerQuerschnittsparameter = 2;
        internal const byte Rundungsmittenziffer = 5;
        public const float MaxEinmaligeRundungsdifferenz = 0.5f;

        public const float MaxEinmaligeRundungsdifferenzMitNachkommastellen3 = MaxEinmaligeRundungsdifferenz / 1000.0f;
        /// <summary>
        /// This equals √2, the diagonal of a square with side 1: a difference of 1 in each of two
        /// coordinate components.
        /// </summary>
        public const double MaxEinmaligeRundungsdifferenzFurKoordinatenpaarAufNachkommastellen0
            = 1.4142135623730951;
        internal const byte ZweimaligeRundungsdifferenzGrenzeFurKnotenpaarAufNachkommastellen0 = 3;

        /// <summary>
        /// Sogar bei der eingestellten maximalen Koordinatenrundungsdifferenz von einem halben MM kann, falls die zwei Eukilidischen Koordinatenkomponenten auf diesen Spielraum hin ausgenutzt werden, eine Rundungsverlängerung von einem MM beim Überrechnen von einem Punktkoordinatensystem zu einem anderen entstehen.
        /// </summary>
        [Ermittlung(nameof(MaxEinmaligeRundungsdifferenz) + nameof(MaxEinmaligeRundungsdifferenz))]
        public const byte MaxRundungsverlaengerungAufAchsgerade = 1;

        internal const byte _VernuenftigeMaxSignifikandInHochpraeziseIngenieurwissenschaft = 6;

        internal const byte PlanungssignifikantesDeltaMM = 1;

        /// <summary>
        /// 1.1920929E-07f, der Anzahl aktuell auflösbarer Nachkommastellen bei <see langword="Single"/>
        /// </summary>
        internal const float MaschinenEpsilonFLT = 1.1920929E-07f;
        /// <summary>
        /// 2.220446049250313E-16, der Anzahl aktuell auflösbarer Nachkommastellen bei <see langword="Double"/>
        /// </summary>
        internal const double MaschinenEpsilonDBL = 2.220446049250313E-16;
        /// <summary>
        /// 1E-28, der Anzahl aktuell auflösbarer Nachkommastellen bei <see langword="Decimal"/>
        /// </summary>
        internal const decimal MaschinenEpsilonDCM = 1E-28M;
    }
}
