using System.Collections.ObjectModel;
using AlreLix.Classes;
using ReactiveUI;

namespace AlreLix.ViewModels;

/// <summary>A named set of effort values (hours per ton for each diameter, bar and Melmeren).</summary>
public class EffortValueSetViewModel : ReactiveObject
{
    private string _setName = "";
    private bool _isImperial;

    public string SetName
    {
        get => _setName;
        set => this.RaiseAndSetIfChanged(ref _setName, value);
    }

    /// <summary>Imperial sets are keyed by rebar number, metric ones by millimetres.</summary>
    public bool IsImperial
    {
        get => _isImperial;
        set => this.RaiseAndSetIfChanged(ref _isImperial, value);
    }

    public ObservableCollection<EffortValue> Values { get; } = new();

    public static EffortValueSetViewModel FromDto(EffortValueSetDto dto)
    {
        var vm = new EffortValueSetViewModel { SetName = dto.Name, IsImperial = dto.IsImperial };
        foreach (var v in dto.Values)
            vm.Values.Add(new EffortValue { Diameter = v.Diameter, BarEffort = v.BarEffort, MelmerenEffort = v.MelmerenEffort });
        return vm;
    }
}
