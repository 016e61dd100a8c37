using Melmeren;

namespace ZalbeVel
{
    /// <summary>
    /// The data of one project (file Project.prj in its folder), as ReadFile, SaveFields and the
    /// project dialog read and write them. A new project starts from the program's presets.
    /// </summary>
    public sealed partial class Project
    {
        public const string DateinameXML = "Project.prj";
        /// <summary>Files of the project folder itself that a folder copy takes along.</summary>
        internal static readonly string[] Dateinamenarray;

        private Norm mp;
        private bool _imperialeinheiten;
        /// <summary>Set by <see cref="SetInvalid"/>: the file is to be read again.</summary>
        private bool DateiNeuLesen;

        public ABaunorm Baunorm { get; private set; }
        public string? Stahlbez { get; set; }
        public ReadOnlyArray<float> Stabdmsrn { get; set; }
        public BamRollenstuetzteil Rollenstuetzkorb { get; set; }
        public double StabpositionLaengentoleranz { get; set; }
        public Baubeteiligtenkontaktinfo Addresses { get; set; }
        public Lagen<Zeichenfolge> BenutzerEinbaubezeichnungen { get; set; }
        public bool BenutzerEinbaubezeichnungIsPraefix { get; set; }
        /// <summary>Minimum distance of a band from a bar end.</summary>
        public float Stabendebandoffset;
        /// <summary>Keeps the planner contact read from the file instead of taking the presets' one.</summary>
        public bool GelesenePlannerkontaktdatenBehalten;

        public Project()
        {
            IsProjekt = true;
            _imperialeinheiten = PreSettings.Imperialeinheiten;
            NormIndex = PreSettings.NormIndex;
            Stahlbez = PreSettings.Stahlbez;
            Stabdmsrn = _imperialeinheiten ? Rundstahlmasz.DmsrnAstm : Baunorm.Dmsrn;
            Rollenstuetzkorb = PreSettings.Rollenstuetzkorb();
            StabpositionLaengentoleranz = PreSettings.StabpositionLaengentoleranz;
            Stabendebandoffset = PreSettings.Stabendebandoffset;
            Addresses = PreSettings.Adresses.Clone();
            BenutzerEinbaubezeichnungen = new(PreSettings.BenutzerEinbaubezeichnungen);
            BenutzerEinbaubezeichnungIsPraefix = PreSettings.BenutzerTeppichEinbaubezIsPraefix;
        }

        /// <summary>The project read from the file <paramref name="dateipfad"/>.</summary>
        public Project(Zeichenfolge dateipfad, bool createDefaultFolder = true) : this()
        {
            ReadFile(dateipfad.Zeichen);
            if (createDefaultFolder)
            {
                ErzeugeDefaultOrdner(out _);
            }
        }
    }
}
