
/*
 * Declares a component contract whose default members pick revision indices and installation layer
 * labels per layer. GetRevisionsindex returns a layer's Revisionsstand Kenner, mapping "-" or an
 * out-of-range layer to a caller-given default. EinbauLagenbezeichnungSelektieren takes the user
 * label for a layer or falls back to the label from the passed option, reports through IsPraefix
 * whether the result counts as a prefix, and can join it with the label of the cross-direction
 * layer.
 */
namespace Melmeren
{
    public interface IBauteildaten
    {
        public const string DefaultPlanindex = "-"; 
        [Ermittlung("Zukünftig IdealeDefaultBetondeckung")]
        public const float Defaultbetondeckung = 35;
        /// <summary>Bauteilname</summary>
        string Bez { get; set; }
        /// <summary>Bauteilvollname</summary>
        string Vollname { get; set; }
        /// <summary>
        /// <para>≠ Innerstes <see cref="Neubeg​innRevisionsstand.Kenner"/></para>
        /// <para>Die Revisionindizierung wird für Bauteil <b>und</b> Aufbauten gemeinsam verwendet. 
        /// Grund: <see cref="BewehrungNetz.RevisionsstandUnterteiltInArbzgEinzellage"/></para>
        /// </summary>
        Lagen<Beschreibungssatz<string>> Revisionsstand { get; set; }
        /// <summary>
        /// Die von BIM 1 für die beiden Lagen verwendeten Lagenindizes.
        /// </summary>
        Lagen<Zeichenfolge> BenutzerEinbaubezeichnungen { get; set; }
        bool BenutzerEinbaubezeichnungIsPraefix { get; set; }


        public Beschreibungssatz<string> Beschreibung() => new(Bez, Vollname);
        /// <summary>Gibt für beide Lagen abweichende Indizes nur dann zurück, wenn <paramref name="nurBeiGleicheIndexeDerEinzellagen"/> <c>false</c> ist.</summary>
        public string GetRevisionsindex(int iLage, string defaultreturn = "", string praefix = "", bool nurBeiGleicheIndexeDerEinzellagen = false)
        {
            // Falls back when the layer index is past the entries, or when matching indices are
            // requested but the single layers' Kenner differ.
            if (iLage >= Revisionsstand.Length
                || nurBeiGleicheIndexeDerEinzellagen && !Revisionsstand.AsSpanEinzellagen().AllEqual(Beschreibungssatz<string>.KennerSelektor))
                return defaultreturn;
            string R = Revisionsstand[iLage].Kenner;
            if (iLage == 0 && R == null)
                return defaultreturn;
            // "-" yields defaultreturn; otherwise a nonempty praefix is prepended, e.g. praefix
            // "Rev." and Kenner "B" give "Rev.B".
            return R switch
            {
                "-" => defaultreturn,
                _ => praefix != "" ? $"{praefix}{R}" : R
            };
        }
        /// <summary>
        /// Falls die angebene <paramref name="quelloption"/> leer ist: <see cref="Bewehrungslage{T}.Absolut"/>
        /// </summary>
        public string EinbauLagenbezeichnung(Bewehrungslage<byte> lageEinbaureihenfolge, (Lagen<Zeichenfolge>, bool) quelloption)
            => EinbauLagenbezeichnungSelektieren(lageEinbaureihenfolge, quelloption, out _, true);
        /// <summary>
        /// Its Kenner "-" is the value GetRevisionsindex maps to defaultreturn.
        /// </summary>
        public static Beschreibungssatz<string> DefaultRevisionsstand { get; } = new("-", string.Empty);
        public string EinbauLagenbezeichnungSelektieren(Bewehrungslage<byte> lageEinbaureihe, (Lagen<Zeichenfolge>, bool) quelloption, out Bool3states IsPraefix,
                                                        bool defaultreturnToString = false, Bool zusammenMitQuerlage = Bool.No)
        {
            string R = EinbauLagenbezeichnungEinerLage(lageEinbaureihe, quelloption, out IsPraefix, defaultreturnToString);
            // Only a nonempty label is combined with the cross layer, found through
            // BamLage.QuerRichtung on the base while keeping Plattenquerabschnittsoffset; the
            // second lookup overwrites IsPraefix, so it then reports the cross layer's state.
            if (zusammenMitQuerlage != Bool.No && R.Length > 0)
            {
                var xx = ((byte)BamLage.QuerRichtung(lageEinbaureihe.Basis)).Identity(out var zy);
                return BamLage.ZweilagenbezeichnungenDSV((new(lageEinbaureihe.Absolut()), R), (new(xx), EinbauLagenbezeichnungEinerLage(new Bewehrungslage<byte>(zy, lageEinbaureihe.Plattenquerabschnittsoffset), quelloption, out IsPraefix, defaultreturnToString)));
            }
            return R;
        }
        private string EinbauLagenbezeichnungEinerLage(Bewehrungslage<byte> lageEinbaureihe, (Lagen<Zeichenfolge>, bool) quelloption, out Bool3states IsPraefix, bool defaultreturnToString = false)
        {
            // The user label wins; an empty string means none is set.
            var f = BenutzerEinbaubezeichnungen[lageEinbaureihe.Basis].ToString();
            string R;
            bool isPraefix = BenutzerEinbaubezeichnungIsPraefix;
            switch (R = f)
            {
                case "":
                    (var m, isPraefix) = quelloption;
                    R = m[lageEinbaureihe.Basis].ToString();
                    break;
            }
            switch (R.Length)
            {
                // Still empty after both sources: prefix state is Undef, and with
                // defaultreturnToString the absolute layer number is returned as text.
                case 0:
                    IsPraefix = Bool3states.Undef;
                    if (defaultreturnToString)
                        R = $"{lageEinbaureihe.Absolut()}";
                    break;
                default:
                    // A found label reports True or Contra from whichever prefix flag is in force.
                    IsPraefix = isPraefix ? Bool3states.True : Bool3states.Contra;
                    break;
            }
            return R;
        }
    }
}
