/*
 * Describes effort per bar diameter in two forms. EffortValue and EffortValueSet are bindable, and
 * their setters raise change notifications. The Dto types are plain property bags for JSON
 * storage, and ProfileStore copies field by field between the two forms.
 */
using ReactiveUI;

namespace AlreLix.Classes;

/// <summary>
/// Bindable effort pair for one bar diameter, bar versus Melmeren.
/// </summary>
public class EffortValue : ReactiveObject
{
    private int _diameter;

    private double _barEffort, _melmerenEffort;

    public int Diameter
    {
        get => _diameter;
        set => this.RaiseAndSetIfChanged(ref _diameter, value);
    }

    public double BarEffort
    {
        get => _barEffort;
        set => this.RaiseAndSetIfChanged(ref _barEffort, value);
    }

    public double MelmerenEffort
    {
        get => _melmerenEffort;
        set => this.RaiseAndSetIfChanged(ref _melmerenEffort, value);
    }
}

public class EffortValueDto
{
    public int Diameter { get; set; }
    public double BarEffort { get; set; }
    public double MelmerenEffort { get; set; }
}

public class EffortValueSetDto
{
    public string Name { get; set; } = "";
    /// <summary>
    /// IsImperial only marks the set's unit system; these types perform no conversion.
    /// </summary>
    public bool IsImperial { get; set; }   

    public List<EffortValueDto> Values { get; set; } = new();
}

public class EffortValueSet
{
    /// <summary>
    /// Name starts as null and must be assigned before use, unlike the Dto, whose default is an
    /// empty string.
    /// </summary>
    public string Name { get; set; } = null!;

    public bool IsImperial { get; set; }
    
    public List<EffortValue> Values { get; set; } = new();
}
