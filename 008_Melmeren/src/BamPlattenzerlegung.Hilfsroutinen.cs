namespace Melmeren;

public partial class BamPlattenzerlegung
{
    /// <summary>
    /// Löst Stabgruppen aus ihrem Teppich: im Teppich liegt der LTKS-Punkt <paramref name="ortImLTKS"/> im Gesamtsystem bei
    /// <paramref name="ortGKS"/>; der <see cref="Trapez.Offset"/> jeder Gruppe wird so gesetzt, dass sie ohne Teppich an derselben Stelle liegt.
    /// </summary>
    internal static void SgrpnUnabhaengigVomTeppichMachen(List<BamStabgruppe> sgrpn, Punkt ortImLTKS, Punkt ortGKS)
    {
        foreach (var sg in sgrpn)
        {
            Span<Punkt> lokal = [new(-ortImLTKS.X, -ortImLTKS.Y)];
            sg.Orientierungsmat3OhneOffset().Transformiere2D(lokal);
            sg.Offset = ortGKS + lokal[0];
        }
    }
}
