#if WINDOWS

using System;

namespace Melmeren {
    internal readonly record struct Schnittstellenbericht {
        public readonly Microsoft.CodeAnalysis.Optional<Punkt> Stelle;
        public readonly Index Beteiligter1;
        public readonly Index Beteiligter2;

        public Schnittstellenbericht(in Punkt schnittstelle, Index teilname1, Index teilname2) {
            Stelle = schnittstelle;
            Beteiligter1 = teilname1;
            Beteiligter2 = teilname2;
        }

        public static Punkt SchnittptSelektor(Schnittstellenbericht instanz) => instanz.Stelle.Value;

        public static Index Beteiligter2Selektor(Schnittstellenbericht instanz) {
            return
                instanz.Beteiligter2;
        }
    }

}

#endif
