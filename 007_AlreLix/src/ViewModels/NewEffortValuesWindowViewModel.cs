/*
 * Backs a dialog where the user names a new set of effort values and edits rows preloaded from the
 * standard metric or imperial table. The constructor fills the rows, then wires Save and Cancel.
 * Save checks the name and the row values, stores a copied set in ResultSet and closes the window
 * with true. Cancel clears ResultSet and closes with false. Changing EffortsAreImperial throws
 * away the rows and reloads the matching standard table.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Reactive;
using Avalonia.Controls;
using AlreLix.Classes;
using AlreLix.Helpers;
using AlreLix.Localization;
using MsBox.Avalonia;
using ReactiveUI;

namespace AlreLix.ViewModels;

public class NewEffortValuesWindowViewModel: ReactiveObject
{
    /// <summary>
    /// Starts false, so the constructor's GetValues call loads the metric table.
    /// </summary>
    private bool _effortsAreImperial;

    public string SetName
    {
        get => _setName;
        set => this.RaiseAndSetIfChanged(ref _setName, value);
    }

    public ObservableCollection<EffortValue> Values { get; } = new();

    public ReactiveCommand<Window, Unit> SaveCommand { get; }
    public ReactiveCommand<Window, Unit> CancelCommand { get; }

    public EffortValuesManagerWindowViewModel Parent { get; set; }
    public Window? Window { get; set; }
    
    public EffortValueSetViewModel? ResultSet { get; private set; }

    private string _setName = LocalizationManager.Get("NameNewSet");

    public NewEffortValuesWindowViewModel()
    {
        GetValues();
        
        SaveCommand = ReactiveCommand.CreateFromTask<Window, Unit>(async window =>
        {
            // Each failed check shows a message and returns without closing the window, so
            // ResultSet keeps its earlier value.
            if (string.IsNullOrWhiteSpace(SetName))
            {
                await MessageBoxManager.GetMessageBoxStandard(
                    LocalizationManager.Get("Error"),
                    LocalizationManager.Get("InvalidValuesName")).ShowAsync();
                return Unit.Default;
                
            }

            // A row fails if either effort is zero or negative; Diameter is not checked.
            if (Values.Any(v => v.BarEffort <= 0 || v.MelmerenEffort <= 0))
            {
                await MessageBoxManager.GetMessageBoxStandard(
                    LocalizationManager.Get("Error"),
                    LocalizationManager.Get("InvalidEffortValues")).ShowAsync();
                return Unit.Default;
            }
            
            ResultSet = BuildSet();
            window.Close(true);
            
            return Unit.Default;
        });
        
        CancelCommand = ReactiveCommand.CreateFromTask<Window, Unit>(async window =>
        {
            ResultSet = null;
            window.Close(false);
            return Unit.Default;
        });
    }

    /// <summary>
    /// Every row is copied, so later edits in this dialog do not change the returned set.
    /// </summary>
    public EffortValueSetViewModel BuildSet()
    {
        var result = new EffortValueSetViewModel
        {
            SetName = SetName,
            IsImperial = EffortsAreImperial,
        };
        
        foreach (var value in Values)
        {
            result.Values.Add(Copy(value));
        }

        return result;
    }

    private static EffortValue Copy(EffortValue item)
    {
        return new EffortValue
        {
            Diameter = item.Diameter,
            BarEffort = item.BarEffort,
            MelmerenEffort = item.MelmerenEffort
        };
    }

    /// <summary>
    /// Overwrites the target in place: name and unit flag are replaced, and its old rows are
    /// cleared before copies of these rows are added.
    /// </summary>
    public void ApplyTo(EffortValueSetViewModel target)
    {
        target.SetName = SetName;
        target.IsImperial = EffortsAreImperial;
        target.Values.Clear();

        foreach (var value in Values)
        {
            target.Values.Add(Copy(value));
        }
    }

    /// <summary>
    /// Appends to Values without clearing it, so callers that reload must clear first.
    /// </summary>
    public void GetValues()
    {
        if (_effortsAreImperial == false)
        {
            foreach (var item in StandardEffortValues.GetMetricValues())
            {
                Values.Add(new EffortValue()
                {
                    Diameter = item.Diameter,
                    BarEffort = item.BarEffort,
                    MelmerenEffort = item.MelmerenEffort
                });
            }
        }
        else
        {
            foreach (var item in StandardEffortValues.GetImperialValues())
            {
                Values.Add(new EffortValue()
                {
                    Diameter = item.Diameter,
                    BarEffort = item.BarEffort,
                    MelmerenEffort = item.MelmerenEffort
                });
            }
        }
    }

    public bool EffortsAreImperial
    {
        get => _effortsAreImperial;
        set
        {
            // The field is set before the reload, so GetValues reads the new unit choice; any rows
            // the user edited are lost.
            this.RaiseAndSetIfChanged(ref _effortsAreImperial, value);
            Values.Clear();
            GetValues();
        } 
    }
}
