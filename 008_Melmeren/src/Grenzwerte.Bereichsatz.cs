namespace Melmeren {
    public readonly partial struct Grenzwerte<T> {
        /// <summary>
        /// The range as text for a prompt: "min{einheit}{trenner}max{einheit}", e.g. ("°", " ... ")
        /// gives "-360° ... 360°".
        /// </summary>
        public string Bereichsatz(string einheit, string trenner) => Bereichsatz("", trenner, "", einheit);

        /// <summary>
        /// "{vorMin}min{einheit}{trenner}{vorMax}max{einheit}", e.g. ("> ", ", ", "≤ ", "°") gives
        /// "> 0°, ≤ 30°".
        /// </summary>
        public string Bereichsatz(string vorMin, string trenner, string vorMax, string einheit)
            => $"{vorMin}{Min}{einheit}{trenner}{vorMax}{Max}{einheit}";
    }
}
