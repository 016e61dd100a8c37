/*
 * Rotates a layer's reinforcement-field families and their target joints from the global axes into
 * layer axes. Each family's matrix comes from its own outer outline and is stored in the caller's
 * span at the family's index. Each joint is then transformed with the outline of the family it
 * maps to.
 */
using System;

namespace Melmeren;

public sealed partial class BamBauteil : BauteilDaten, IBauteildaten
{
  #region Neben der Berechnungs-Hauptklasse befindliche Sonderfälle: BamBauteil
  internal static void FamilienInLagenachsenDrehen(BamPolyfamilien<Bewehrungsfeld> bfuFamilien, int iLage, ref Span<Matrix4x4> drehMatrizen)
  {
    var koordTransfOrigin = Punkt3D.Nullpt();
    for (int k = 0; k < bfuFamilien.Count; k++)
    {
      var fam = bfuFamilien[k];
      drehMatrizen[k] = fam.Aussenumriss.AchsenMatrixGKSzuLSKS(iLage);
      fam.DrehenUm(drehMatrizen[k], koordTransfOrigin);
    }
  }

  internal static void StoesseInLagenachsenDrehen(Sollstoesse stoesse, BamPolyfamilien<Bewehrungsfeld> bfuFamilien, int iLage)
  {
    var familienIndizes = BamSollstoss.BFUmrissFamilien(iLage, stoesse, bfuFamilien);
    for (int k = 0; k < familienIndizes.Length; k++)
    {
      var familienIndex = familienIndizes[k];
      var sollstoss = stoesse[k];
      sollstoss.SetzeInklination_Buffer();
      // Joints without a valid family keep their coordinates; only their inclination buffer is
      // refreshed.
      if (!familienIndex.Ungueltig())
        Sollstoss.GKSzuLSKS(sollstoss.Stossstreckenzug, ref sollstoss.UebergreifungszeigerImGUZS
          , bfuFamilien[(int)familienIndex].Aussenumriss, iLage);
    }
  }
  #endregion Neben der Berechnungs-Hauptklasse befindliche Sonderfälle: BamBauteil
}
