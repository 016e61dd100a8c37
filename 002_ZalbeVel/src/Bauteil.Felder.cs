using System;
using Melmeren;

#nullable disable
namespace ZalbeVel
{
    /// <summary>
    /// The data of one component (file Bauteil.xbt in its folder), as ReadFile, SaveFields and
    /// the component dialogs read and write them.
    /// </summary>
    public sealed partial class Bauteil
    {
        public const string DateinameXML = "Bauteil.xbt";
        public const string DateinameCAD = "CADFile.vdcl";
        internal const string XmlStammknotenname = "XML";

        public Bauteil()
        {
            IsProjekt = false;
            Initialize();
        }

        /// <summary>A new component named <paramref name="vollname"/> below the current project, with its folder created.</summary>
        public Bauteil(string vollname) : this()
        {
            if (DefaultDatenspeicherortsnamenInitialisierungOK(vollname, false))
            {
                ErzeugeDefaultOrdner(out _);
            }
        }

        public string DateipfadCAD() => SystempfadMgr.Combine(Ordnerpfad().AsSpan(), DateinameCAD.AsSpan());

        /// <summary>Phase (<see cref="Bamlayerkenner.Id"/>) that the component file was last written in (globs.phase).</summary>
        public int DateiSchreibPhase;
        /// <summary>Set only while the new-component button writes the file for the first time.</summary>
        public bool VorgangVomNeuenBauteilButton;

        public string Bearbeiter = string.Empty;
        public MelmerenArten Typ;
        public Bewehrungsquellen BewQuelle;
        public BamGrundbewehrungen Grundbew;
        public BamLagenRichtZwillingXtrueOR_Mgr LageKopieren;
        public Lagen<(int NachkommaSt, string NachkommaVonPfad, bool LaengeFuerPos)> PositionierungNBB = new(NichtBamBewEinerLage.DefaultPositionierungsbasis);
        public Lagen<Beschreibungssatz<string>> Revisionsstand { get; set; }
        /// <summary>User plan numbers per layer: (RO, OV).</summary>
        public Lagen<(string, string)> BenutzerPlannummer = new((string.Empty, string.Empty));
        public Lagen<Zeichenfolge> BenutzerEinbaubezeichnungen { get; set; } = new(Teppichbezeichnung.DefaultSuffixEinbaulagenbezeichnung);
        public bool BenutzerEinbaubezeichnungIsPraefix { get; set; }
        public byte OffsetAufLageneinbaureihenfolge;
        public Einbaufolgelagendaten<int> OffsetAufTeppichnummer = new();

        #region Dwg
        public (Papierstandard, Papierformat) Papier;
        public int MaszstabIndex;
        #endregion Dwg

        #region MELMEREN
        public bool NGB_UebererforderlichHinausverlaengern;
        public bool StossVersetzen;
        public float Stabstosslaengsversatzfaktor = 0.3f;
        public float MaxTeppichmasse;
        public float MaxTeppichbreite;
        public float TepRollLineareDichte;
        public bool MoeglichstMaxTeppichbreite;
        #endregion MELMEREN

        #region Slab
        public short BetonIndex;
        /// <summary>Concrete cover top and bottom.</summary>
        public float Co, Cu;
        public float Dicke;
        public double HkoteOK_MeterBzwFt;
        /// <summary>Vibration gaps bottom and top.</summary>
        public float m_bottomgap, m_topgap;
        public float XAchseninklination;
        public bool WandquerstaebeInLaengsstossbereicheNBB;
        #endregion Slab

        #region Erweitert
        public bool IfcWallImport;
        public bool IfcBetonstahlmattenMitImportieren;
        public bool IfcWarnBtnAktiv;
        public string IfcPfad = string.Empty;
        public bool UnsicherModusAktiv;
        public bool NutzeTeppichpolygon;
        public bool NutzeTeppichpolygon_FlaecheDegeneriert;
        public bool PlanMitTecImport;
        public Auftrag<Ebenenneigung<float>> EbenenaufstellungGrad;
        public QuaternaryNumSys IfcLagenGrpsverfahren;
        public short BogenSegmente = Kreisbogen.BamSegmentenanzahl.Ideal;
        public float BenutzerRollsymbolfaktor1_3 = 1f;
        public float BenutzerBewbeschriftungsfaktor1_3 = 1f;
        public byte FuehrendeNullenFuerTeppichLfdnr;
        public double IfcImportStabquerAusrichtungstoleranz;
        public Bruchzahl Maszliniendarstellungsvielfaches = Bruchzahl.Nullwert();
        public bool DickeStablinie;
        public byte IfcImportLaengenmaszAnzNkommast;
        #endregion Erweitert
    }
}
