namespace Melmeren;

public ref partial struct Teppichbezeichnung
{
    /// <summary>
    /// The smallest running number from <paramref name="startNr"/> on that none of
    /// <paramref name="besetzteLfdNrn"/> holds; unsorted numbers are sorted in place first.
    /// </summary>
    public static int NxtFreieLfdNr(Span<int> besetzteLfdNrn, LaufendeNr<int> startNr, bool besetztNrsSortiert = false)
    {
        if (!besetztNrsSortiert) besetzteLfdNrn.Sort();
        return NextFreieLfdNr(besetzteLfdNrn, startNr.Wert);
    }
}
