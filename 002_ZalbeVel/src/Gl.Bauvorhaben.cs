using Melmeren;

namespace ZalbeVel;

/// <summary>
/// Das aktuell gewählte Projekt und Bauteil und ihr Abgleich mit den Bibliotheksdaten in <see cref="BamGlo"/>.
/// </summary>
internal static partial class Gl
{
    private static Project hm = null!;

    public static Bauteil AktuellesBauteil = null!;

    /// <summary>
    /// Gleicht nach einem Knotenwechsel in der Baumansicht die Bibliotheksdaten ab: das Projekt, wenn es
    /// gewechselt hat, und auf Wunsch das Bauteil, dessen Bibliotheksobjekt bei einem Bauteilwechsel neu
    /// aus seinem Ordner entsteht.
    /// </summary>
    /// <param name="eingabenValidieren">und <paramref name="zurPlattenzerlegung"/> gehen an <see cref="ObnoRio_.SyncDataOk"/>.</param>
    internal static void UpdateBamGlo(bool projektGewechselt, bool bauteilGewechselt, bool bauteilAbgleichen, Bool eingabenValidieren, bool zurPlattenzerlegung)
    {
        if (projektGewechselt)
            ObnoRio_.SyncData(BamGlo.Projekt, AktuellesProjekt);

        if (!bauteilAbgleichen)
            return;

        if (bauteilGewechselt || BamGlo.Bauteil is null)
            BamGlo.Bauteil = new BamBauteil(AktuellesBauteil.Ordnerpfad());
        ObnoRio_.SyncDataOk(BamGlo.Bauteil, AktuellesBauteil, AktuellesProjekt, eingabenValidieren, zurPlattenzerlegung);
    }
}
