/*
 * Code-behind for a savings calculator window: the constructor loads the markup, attaches a fresh
 * view model and sets a localized title. Three lost-focus handlers each hand off to a matching
 * normalize method on that view model.
 */
using Avalonia.Controls;
using Avalonia.Input;
using AlreLix.Localization;
using AlreLix.ViewModels;

namespace AlreLix.Views;

public partial class CalculatorWindow : Window
{
    public CalculatorWindow()
    {
        InitializeComponent();
        DataContext = new CalculatorWindowViewModel();
        Title = "AlreLix V" + Program.VersionStr + " - " + LocalizationManager.Get("SavingsCalculator");
    }

    /// <summary>
    /// The type check makes the handler do nothing if DataContext is not a
    /// CalculatorWindowViewModel.
    /// </summary>
    private void Korrekturfaktor_LostFocus(object? sender, FocusChangedEventArgs e)
    {
        if (DataContext is CalculatorWindowViewModel vm)
        {
            vm.NormalizeKorrekturfaktor();
        }
    }

    private void BauzeitKorrekturfaktor_LostFocus(object? sender, FocusChangedEventArgs e)
    {
        if (DataContext is CalculatorWindowViewModel vm)
        {
            vm.NormalizeBauzeitKorrekturfaktor();
        }
    }

    private void UmplanungHonorar_LostFocus(object? sender, FocusChangedEventArgs e)
    {
        if (DataContext is CalculatorWindowViewModel vm)
        {
            vm.NormalizeUmplanungHonorar();
        }
    }
}
