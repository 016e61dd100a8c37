/*
 * Reads an IFC file with the ZalreTix importer and turns its reinforcement into groups of bar
 * dimensions keyed by diameter. The file's length unit is reported through an out parameter. The
 * import is seeded with a sorted list of common metric and imperial bar diameters. Depending on
 * whether that length unit is imperial, Rundstahlmasz.MasseLb or MasseKg is passed to Mengen, so
 * callers must check the out value to know which mass function the groups were built with.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Avalonia.Platform.Storage;
using AlreLix.Localization;
using ZalreTix;
using Melmeren;

namespace AlreLix.Helpers
{
    /// <summary>
    /// Helper to import IFC files via ZalreTix and return grouped barlists.
    /// </summary>
    public static class IfcHelper
    {
        public static IEnumerable<Gruppierung<float, Stabmaszen>> LeseBewehrung(
            string dateipfadIFC,
            out LaengeneinheitStufe laengeneinheit)
        {
            if (string.IsNullOrWhiteSpace(dateipfadIFC))
                throw new ArgumentException("Dateipfad darf nicht leer sein.", nameof(dateipfadIFC));

            var startDiameters = GetUniversalDiameters();

            var auftrag = default(Auftrag<Ebenenneigung<float>>);

            var einstellungen = new Importeinstellungen(
                Bool3states.Undefiniert,
                HexadezNumSys.HexadezMasz,
                ref startDiameters,
                Bool.Nichts,
                false,   // alleFormen
                0,       // filterzahl
                ref auftrag,
                default(QuaternaryNumSys),
                0d
            )
            {
                AlleBewehrungenNur = true
            };

            var datensatz = ImportIFC.Dateilesen(dateipfadIFC, einstellungen);

            // A null result and an empty reinforcement collection both count as failure, so
            // callers get an exception rather than an empty sequence.
            if (datensatz == null || datensatz.Bewehrungen.IsNullOrEmpty())
                throw new InvalidOperationException("Die IFC-Datei enthält keine Bewehrungsdaten oder konnte nicht gelesen werden.");

            laengeneinheit = datensatz.Importeinheitenroute.Ziel;

            bool istImperial = Einheiten.IsImperial(laengeneinheit);

            return datensatz.Bewehrungen
                .EnumeratFrom1()
                .SelectMany(b => b.Eisen.Stabgruppen)
                .Mengen(istImperial ? (Func<double, double, double>)Rundstahlmasz.MasseLb : Rundstahlmasz.MasseKg)
                .NachStabdmsrn();
        }

        private static List<float> GetUniversalDiameters()
        {
            var list = new List<float>
            {
                // Metric (mm)
                6f, 8f, 10f, 12f, 14f, 16f, 20f, 25f, 28f, 32f, 36f, 40f,

                // Imperial (inch)
                0.375f,
                0.5f,
                0.625f,
                0.75f,
                0.875f,
                1.0f,
                1.128f,
                1.27f,
                1.41f,
                1.6f
            };

            // Sorting interleaves the two systems by value, so all the inch sizes, which are below
            // 2, come before every metric size.
            list.Sort();
            return list;
        }
    }
}
