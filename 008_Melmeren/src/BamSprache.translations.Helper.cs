/*
 * Reverse lookup finds the sentence whose source-language text equals a given string and returns
 * that sentence in the target language, or the input unchanged if none matches. Search starts at
 * index 1, skipping slot 0. DefaultsatzOderDE chooses between a caller's German default and the
 * stored German sentence.
 */
using System.Runtime.CompilerServices;
using System.Runtime.Intrinsics;

namespace Melmeren;

partial class BamSprache
{
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	static string Uebersetze(this Satz[] Saetze, string satz, Sprache quelle = Sprache.DEU)
	{
		if (satz == null) return satz;
		// Used directly as an index into Uebersetzungen, so it must be below that array's length,
		// which is shorter after a reduced load.
		int quellspracheIndex = (int)quelle;
		int start = 1;
		if (Vector256.IsHardwareAccelerated)
		{
			var satzLänge = satz.Length;
			// Sentences are checked in batches of eight while more follow the batch. For example,
			// with 17 entries the batch covers 1 to 8, and entries 9 to 16 go to the scalar loop.
			for (int pos = start; pos + 8 < Saetze.Length;)
			{
				Satz s0 = Saetze[pos++], s1 = Saetze[pos++], s2 = Saetze[pos++], s3 = Saetze[pos++], s4 = Saetze[pos++], s5 = Saetze[pos++], s6 = Saetze[pos++], s7 = Saetze[pos++];
				string satzAnkanditA = s0.Uebersetzungen[quellspracheIndex], satzAnkanditB = s1.Uebersetzungen[quellspracheIndex], satzAnkanditC = s2.Uebersetzungen[quellspracheIndex], satzAnkanditD = s3.Uebersetzungen[quellspracheIndex], satzAnkanditE = s4.Uebersetzungen[quellspracheIndex], satzAnkanditF = s5.Uebersetzungen[quellspracheIndex], satzAnkanditG = s6.Uebersetzungen[quellspracheIndex], satzAnkanditH = s7.Uebersetzungen[quellspracheIndex];
				// One vector compare of eight lengths filters batches; strings are compared only
				// when some length equals the input's.
				if (Vector256.EqualsAny(Vector256.Create(satzAnkanditA.Length, satzAnkanditB.Length, satzAnkanditC.Length, satzAnkanditD.Length, satzAnkanditE.Length, satzAnkanditF.Length, satzAnkanditG.Length, satzAnkanditH.Length), Vector256.Create(satzLänge)))
				{
					if (satzAnkanditA == satz) return s0.Uebersetzungen[UebersetzungszielsprachePos];
					if (satzAnkanditB == satz) return s1.Uebersetzungen[UebersetzungszielsprachePos];
					if (satzAnkanditC == satz) return s2.Uebersetzungen[UebersetzungszielsprachePos];
					if (satzAnkanditD == satz) return s3.Uebersetzungen[UebersetzungszielsprachePos];
					if (satzAnkanditE == satz) return s4.Uebersetzungen[UebersetzungszielsprachePos];
					if (satzAnkanditF == satz) return s5.Uebersetzungen[UebersetzungszielsprachePos];
					if (satzAnkanditG == satz) return s6.Uebersetzungen[UebersetzungszielsprachePos];
					if (satzAnkanditH == satz) return s7.Uebersetzungen[UebersetzungszielsprachePos];
				}
				// This advances start so the scalar loop resumes after the last full batch.
				start = pos;
			}
		}
		for (int i = start; i < Saetze.Length; i++)
		{
			var satzAnkandit = Saetze[i];
			if (satzAnkandit.Uebersetzungen[quellspracheIndex] == satz)
				return satzAnkandit.Uebersetzungen[UebersetzungszielsprachePos];
		}
		// With no match, the input is returned untranslated.
		return satz;
	}
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
					 internal static string DefaultsatzOderDE(int satzIndex, string defaultsatzDEorEmpty, bool platzhalterBereitsImDefaultsatzErsetzt, params ReadOnlySpan<Zeichenfolge> inPlatzhaltern)
    {
        // A non-empty default is used, with placeholders replaced unless the caller already did
        // so. An empty default falls back to the German sentence with replacements.
        if (defaultsatzDEorEmpty.Length > 0)
            if (!platzhalterBereitsImDefaultsatzErsetzt) return RauteErsetzen(defaultsatzDEorEmpty, inPlatzhaltern);
            else return defaultsatzDEorEmpty;
        else return GetDE(satzIndex, inPlatzhaltern);
    }
}
