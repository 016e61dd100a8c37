using System;
using System.Collections.Generic;

namespace Melmeren {
	/// <summary>
	/// So findet man die zu einer Stabgruppe gehörenden Bewehrungsfelder.
	/// </summary>
	public sealed class Stabgruppenindexdarstellung {
		/// <summary>
		/// Unique-Key für ein Dictionary
		/// </summary>
		public Index Stabgruppe;
		/// <summary>
		/// Die Stäbe dieser Stabgruppe, aber noch nicht den Bewefenstäben zugewiesen.
		/// </summary>
		public List<Index> Staebe;

		/// <summary>
		/// So findet man die zu einer Stabgruppe gehörenden Bewehrungsfelder.
		/// </summary>
		public Stabgruppenindexdarstellung(Index stabgruppeIndex) {
			// Stabgruppe is the key that orders and tells these entries apart.
			Stabgruppe = stabgruppeIndex;
			Staebe = new List<Index>();
		}
		/// <summary>
		/// Entfernt doppelte Stabelemente.
		/// </summary>
		public void Distinct() {
			// Staebe is changed in place, so references others hold to the list see the result.
			Staebe.Distinct_();
		}
		/// <summary>
		/// Vergleicht die Stabgruppen absteigend.
		/// </summary>
		public static int AbsteigenderStabgruppenvergleich(Stabgruppenindexdarstellung a, Stabgruppenindexdarstellung b) {
			// Arguments are swapped so larger groups sort first, e.g. 5 before 2.
			return b.Stabgruppe.CompareTo(a.Stabgruppe);
		}
	}//cls
}//ns
