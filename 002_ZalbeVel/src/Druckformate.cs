using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using MiviTro.Geometry;

namespace ZalbeVel
{
    /// <summary>
    /// ZalbeVel-eigene implementierung fuer <see cref="MiviTro.Professional.PrinterScale"/>
    /// </summary>
    readonly record struct Druckformate : IEquatable<Druckformate>
    {
        /// <summary>
        /// The ratio is kept as given, neither reduced nor checked, so (1, 2) and (2, 4) compare
        /// unequal and a zero denominator is accepted.
        /// </summary>
        public Druckformate(in Rectangle Papierrahmen, [Melmeren.Ermittlung("Z.B. PrinterScale")] (double numerator, double denominator) Druckskalierung)
        {
            this.Papierrahmen = Papierrahmen;
            this.Druckskalierung = Druckskalierung;
        }

        public Rectangle Papierrahmen { get; init; }
        /// <summary>
        /// Muss den selben sinn erfüllen wie <see cref="MiviTro.Professional.PrinterScale"/>,
        /// steht and er Stelle, da hin wo Formatierung/Ermittlung so kompliziert ist, das sie nicht extracted werden kann
        /// </summary>
        public (double numerator, double denominator) Druckskalierung { get; init; }

        /// <summary>
        /// Only the numerator and denominator are taken from the printer scale.
        /// </summary>
        public static explicit operator Druckformate((Rectangle, MiviTro.Professional.vdObjects.PrinterScale) value) =>
            new Druckformate(value.Item1, (value.Item2.Numerator, value.Item2.Denumerator));

        /// <summary>
        /// Written by hand, since a record struct without a primary constructor gets no generated
        /// Deconstruct.
        /// </summary>
        public void Deconstruct(out Rectangle Papierrahmen, out (double numerator, double denominator) Druckskalierung)
        {
            Papierrahmen = this.Papierrahmen;
            Druckskalierung = this.Druckskalierung;
        }
    }
}
