using System;

namespace Melmeren {

	/// <summary>
	/// Stellt mehrere senkrecht durckreuzende Teppichgrenzen dar.
	/// </summary>
	public sealed class TGReinerLage {
		/// <summary>
		/// Die Instanzen der Grenzen.
		/// </summary>
		public Teppichgrenze[] TGgrenzen;

		/// <summary>
		/// Stellt mehrere senkrecht durckreuzende Teppichgrenzen dar.
		/// </summary>
		public TGReinerLage() : this(0) { }

		/// <summary>
		/// Stellt mehrere senkrecht durckreuzende Teppichgrenzen dar.
		/// <param name="anzahlTGR">Die Mindestanzahl der Teppichgrenzen.</param>
		/// </summary>
		public TGReinerLage(int anzahlTGR = 0) {
			// The slots start as null; Validate reads each Grenze, so every slot must be filled
			// before it runs.
			TGgrenzen = new Teppichgrenze[anzahlTGR];
		}

		/// <summary>
		/// Stellt mehrere senkrecht durckreuzende Teppichgrenzen dar.
		/// </summary>
		public TGReinerLage(Teppichgrenze[] tepGrenzen) {
			// The array is kept, not copied, so later changes by the caller show up here.
			TGgrenzen = tepGrenzen;
		}
		/// <summary>
		/// Die Überprüfung der Kreuzung der Teppichgrenzen wird durchgeführt.
		/// </summary>
		public Aufgabenbericht Validate() {
			Span<Teppichgrenze> grenzen = TGgrenzen.AsSpan();
			for (int i = 0; i < grenzen.Length; i++) {
				Teppichgrenze grenze = grenzen[i];
				// Starting at i + 1 tests each pair once; with zero or one boundary the result is
				// success.
				for (int j = i + 1; j < grenzen.Length ; j++) {
					if (j != i) {
						// Only collinearity is treated as a conflict; boundaries that merely cross
						// at a point pass.
						if (grenze.Grenze.KollinearMit(grenzen[j].Grenze)) {
							return new Aufgabenbericht(7, BamSprache.Uebersetzung(1728)/*Teppichgrenzen kreuzen sich.*/, BamSprache.Fehler_ + " " + BamSprache.Uebersetzung(338/*Teppichgrenze*/));
						}
					}
				}
			}
			return Aufgabenbericht.Vollerfolgsbericht;
		}
	}//cls
}//ns
