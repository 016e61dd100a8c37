namespace ZalbeVel
{
    /// <summary>Ein Wahrzustand, der genau einmal übergeben wird: das Lesen von <see cref="AktuellWahr"/> setzt ihn zurück.</summary>
    internal struct WahrzustandsEinmaluebergabe
    {
        private bool _wahr;

        /// <summary>Gesetzt gilt der Zustand bis zum nächsten Lesen; jedes Lesen gibt ihn zurück und setzt ihn auf false.</summary>
        public bool AktuellWahr
        {
            get
            {
                var wahr = _wahr;
                _wahr = false;
                return wahr;
            }
            set => _wahr = value;
        }
    }
}
