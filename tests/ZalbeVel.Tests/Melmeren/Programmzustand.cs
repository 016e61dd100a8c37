using System.Runtime.CompilerServices;
using Melmeren;
using Xunit;

namespace ZalbeVel.Tests.Melmeren;

/// <summary>
/// The state a program has behind the licence check: a deployment manager (German, logging off, without the licence
/// dialog, which LizenzpruefungTests covers) and the factory settings. Tests that change BamGlo run one after another.
/// </summary>
[CollectionDefinition(nameof(Programmzustand), DisableParallelization = true)]
public class Programmzustand
{
    private static readonly Lock Sperre = new();

    public static void Herstellen()
    {
        lock (Sperre)
        {
            if (BamGlo.Einsatzmgr is null)
            {
                var mgr = (EinsatzmgrObnoRio)RuntimeHelpers.GetUninitializedObject(typeof(EinsatzmgrObnoRio));
                mgr.Progdaten = new Programdaten(BamAnwendung.ZalbeVel, Builddaten.LibraryVersion, Guid.Empty);
                mgr.Sprach = Sprache.DEU;
                mgr.SprachenAuswahlanzahl = QuaternaryNumSys.N2;
                BamGlo.Einsatzmgr = mgr;
            }
            if (BamGlo.Einstell is null)
            {
                var einstell = new BamVoreinstellungen();
                einstell.SetzeWerkseinstellungen();
                BamGlo.Einstell = einstell;
            }
            // The licence window switches to the system's language (LizenzpruefungTests): the program's tests start in German.
            if (BamSprache.SprachNr != (int)Sprache.DEU) BamSprache.NeuLaden(Sprache.DEU);
        }
    }
}
