/*
 * Holds the options for one import: target unit, bar diameter list, whether mesh mats and IFC
 * walls are imported, arc segmentation, plane placement, layer grouping, cross-distance alignment
 * and length precision. Default gives a metric target with mats imported and walls not, using the
 * standard diameters. The two constructors differ only in how the target unit is given.
 * VorhandeneEbeneOr chooses the reference plane from the plane setting first, then the first body,
 * then the IFC reinforcing elements.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Melmeren;

namespace ZalreTix
{
    public record Importeinstellungen
    {
        public static Importeinstellungen Default(bool alleBewehrungenNur,
            HexadezNumSys nachkommastellenanzahl = HexadezNumSys.hex2)
        {
            // Builds a list from the standard diameters and passes it by ref, because the
            // constructor keeps that same list object.
            var stabdmsrn = ABaunorm.StandardstabdmsrnMM.ToList();
            // The arguments give a metric target, mats imported and IFC walls off.
            // AlleBewehrungenNur is set through its init accessor after construction.
            return new Importeinstellungen(false, nachkommastellenanzahl, ref stabdmsrn, Bool.True, false) { AlleBewehrungenNur = alleBewehrungenNur };
        }

        public Importeinstellungen(
            bool zieleinheitIsImperial,
            HexadezNumSys nachkommastellenanzahl,
            ref List<float> zuaktualisierenderStabdmsrcontainer,
            Bool auchBetonstahlmattenImportieren,
            bool ifcWallImport,
            int vorschlagBogensegmentierungsanzahl = default,
            in Auftrag<Ebenenneigung<float>> aufPlaneSetzen = default,
            QuaternaryNumSys lagenGruppierungsverfahren = default,
            double auszurichtendeQuerentfernung_MMbzwZoll = default)
        {
            ZieleinheitImperial = zieleinheitIsImperial;
            AuchBetonstahlmatten = auchBetonstahlmattenImportieren == Bool.True;
            // The field refers to the caller's list object, so later changes to its contents are
            // seen by both sides. A null list becomes a new empty one.
            Stabdmsrn = zuaktualisierenderStabdmsrcontainer ?? new List<float>();
            IfcWallImport = ifcWallImport;
            Bogensegmentierungsanzahl = vorschlagBogensegmentierungsanzahl;
            AufPlaneSetzen = aufPlaneSetzen;
            Lagengruppierungsverfahren = lagenGruppierungsverfahren;
            AuszurichtendesStabquermaszInZieleinheit = auszurichtendeQuerentfernung_MMbzwZoll;

            // The configured value is passed through OhneAufebenenDrehung and the setting is
            // rebuilt from the result via NeuMit, replacing the raw value assigned above. A local
            // is needed because NeuMit takes it by ref.
            var ohneAufebenenDrehung = aufPlaneSetzen.Austattung.Wert.OhneAufebenenDrehung();
            AufPlaneSetzen = aufPlaneSetzen.NeuMit(ref ohneAufebenenDrehung);
            
            // Precision is built from the requested number of decimal places and the constant 5.
            LaengenmaszGenakt = new(nachkommastellenanzahl, 5);
        }

        /// <summary>
        /// As the constructor above. <see cref="Bool3states.Undef"/> lets the target unit follow the
        /// file's length unit: imperial exactly when the file's unit is.
        /// </summary>
        public Importeinstellungen(
            Bool3states zieleinheitImperial,
            HexadezNumSys nachkommastellenanzahl,
            ref List<float> zuaktualisierenderStabdmsrcontainer,
            Bool auchBetonstahlmattenImportieren,
            bool ifcWallImport,
            int vorschlagBogensegmentierungsanzahl = default,
            in Auftrag<Ebenenneigung<float>> aufPlaneSetzen = default,
            QuaternaryNumSys lagenGruppierungsverfahren = default,
            double auszurichtendeQuerentfernung_MMbzwZoll = default)
            : this(zieleinheitImperial.IsTrue(), nachkommastellenanzahl, ref zuaktualisierenderStabdmsrcontainer, auchBetonstahlmattenImportieren, ifcWallImport,
                  vorschlagBogensegmentierungsanzahl, in aufPlaneSetzen, lagenGruppierungsverfahren, auszurichtendeQuerentfernung_MMbzwZoll)
        {
            // Runs after the chained constructor, which has already set ZieleinheitImperial from
            // IsTrue on the same value.
            ZieleinheitWieDatei = zieleinheitImperial == Bool3states.Undef;
        }

        public const HexadezNumSys VernuenftigeLaengenmaszAnzNkommast = HexadezNumSys.hex2;

        /// <summary>The target unit is taken from the file (see <see cref="ZieleinheitImperial"/>).</summary>
        public bool ZieleinheitWieDatei;

        public List<float> Stabdmsrn;
        public Auftrag<Ebenenneigung<float>> AufPlaneSetzen;
        public double AuszurichtendesStabquermaszInZieleinheit;
        public int
            Bogensegmentierungsanzahl;
            

        public Melmeren.QuaternaryNumSys Lagengruppierungsverfahren;
        public bool ZieleinheitImperial;
        public bool IfcWallImport;
        public bool AuchBetonstahlmatten;
        
        public bool AlleBewehrungenNur { get; init; }
        public Genauigkeitsdaten LaengenmaszGenakt;

        /// <summary>
        /// Returns the first plane that is not invalid from three sources tried in order. If the
        /// first two give nothing valid, the IFC-derived result is returned as it is.
        /// </summary>
        internal Ebene VorhandeneEbeneOr(
            ReadOnlySpan<Bauteilkoerper> quelloption1,
            IEnumerable<Xbim.Ifc4.Interfaces.IIfcReinforcingElement> quelloption2,
            in Geometrieverarbeitungsnuetzlichen geomgrundlagen)
        {
            Ebene vorhandeneEbene = AufPlaneSetzen.Austattung.Wert.Ebene();

            // Only the first body's plane is used, and only when the span has at least one entry.
            if (vorhandeneEbene.IsUngueltig() && !quelloption1.IsNullOrEmpty())
                vorhandeneEbene = quelloption1[0].Plane;

            if (vorhandeneEbene.IsUngueltig())
                vorhandeneEbene = ImportIFC.Bewehrungsebene(quelloption2, geomgrundlagen.Einheitenfaktor, geomgrundlagen);
            return vorhandeneEbene;
        }
    }
}
