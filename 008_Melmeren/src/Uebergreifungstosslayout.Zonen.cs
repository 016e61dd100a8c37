namespace Melmeren
{
    public readonly partial record struct Uebergreifungstosslayout<T>
    {
        /// <summary>Ob die Stöße benachbarter Stäbe längs gegeneinander versetzt sind.</summary>
        public bool LaengsversetzterStoss => Stablaengsversatz != T.Zero;

        /// <summary>
        /// Verschiebung der <paramref name="anzahlZonen"/>-ten Übergreifungszone gegen die erste: je Zone eine Stoßlänge und der Versatz;
        /// ohne Längsversatz liegen alle Stöße in einer Zone.
        /// </summary>
        public T Uebergreifungszonenverschiebung(int anzahlZonen)
            => LaengsversetzterStoss ? T.CreateChecked(anzahlZonen) * (Laenge + Stablaengsversatz) : T.Zero;

        /// <summary>Länge aller Übergreifungszonen bis zur <paramref name="anzahlZonen"/>-ten (vgl. BamBauteil.GesamtUebergreifungszonenlaengenfaktor).</summary>
        public T GesamtUebergreifungszonenlaenge(int anzahlZonen) => Laenge + Uebergreifungszonenverschiebung(anzahlZonen);
    }
}
