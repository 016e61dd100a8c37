/*
 * Estimates installation hours for each diameter group by summing the group's bar masses and
 * applying the per-diameter effort value from InstallationTimeCalculator. Groups whose truncated
 * integer diameter has no entry are left out of the result.
 */
using System.Collections.Generic;
using System.Linq;
using AlreLix.Calculator;
using Melmeren;

namespace AlreLix.Helpers;

public static class InstallationCalculator
{
    public static IEnumerable<InstallationResult> Berechne(
        IEnumerable<Gruppierung<float, Stabmaszen>> auswertung)
    {
        var ergebnisse = new List<InstallationResult>();

        foreach (var gruppe in auswertung)
        {
            double masseGruppe = gruppe.Mitglieder.Sum(x => x.Masse);
            int durchmesser = (int)gruppe.Key;

            if (InstallationTimeCalculator.BarInstallationEffortValuesMm
                    .TryGetValue(durchmesser, out var efficiency))
            {
                // Effort is applied per 1000 mass units, so a total of 2500 at an effort of 12
                // gives 30 hours.
                double stunden = masseGruppe / 1000.0 * efficiency;
                ergebnisse.Add(new InstallationResult(durchmesser, masseGruppe, stunden));
            }
        }

        return ergebnisse.OrderBy(r => r.Durchmesser);
    }
}
