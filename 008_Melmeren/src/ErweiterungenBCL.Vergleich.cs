namespace Melmeren;

public static partial class ErweiterungenBCL
{
    /// <summary>
    /// Wie <see cref="ComparesTo(double, double, Vorzeichen, TasksguenstigeToleranz{double})"/>, mit einer zur Laufzeit bestimmbaren Toleranz.
    /// </summary>
    public static bool ComparesTo(this double lhs, double comparand, Vorzeichen ziel, TasksunguenstigeToleranz<double> toleranz)
        => lhs.ComparesTo(comparand, ziel, new TasksguenstigeToleranz<double>(toleranz.Tolerance));
}
