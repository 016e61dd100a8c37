namespace Melmeren;

public static partial class Staebe_
{
    /// <summary>
    /// Sammelt die (gerundeten) Querabstände aufeinander folgender Mitglieder der Gruppe in <paramref name="stababstandsvarianten"/>
    /// (vorher geleert); Abstände innerhalb der <paramref name="toleranz"/> um 0 (übereinander liegende Stäbe) zählen nicht.
    /// </summary>
    private static void StababstaendeSammeln(Gruppierung<float, OrthoStab> gruppe, List<double> stababstandsvarianten, double toleranz)
    {
        stababstandsvarianten.Clear();
        var m = gruppe.Mitglieder;
        for (int i = 1; i < m.Count; i++)
        {
            double abstand = Flaechenbew.AbstandRunden(m[i].Quer - m[i - 1].Quer);
            if (Math.Abs(abstand) > toleranz) stababstandsvarianten.Add(abstand);
        }
    }
}
