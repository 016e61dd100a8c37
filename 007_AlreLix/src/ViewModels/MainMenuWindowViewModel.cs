/*
 * Backs the main window: opens the calculator, the history, the profile, a new effort-value set
 * and a new worksite cost set, switches the language and ends the application. Calculator and
 * history open as independent windows, while the profile and both set editors open as dialogs
 * owned by the window handed to the constructor. A language change is written straight into the
 * profile and stored. Closing ends the application only under a classic desktop lifetime.
 */
using System.Globalization;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.ApplicationLifetimes;
using AlreLix.Classes;
using AlreLix.Localization;
using AlreLix.Views;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using MsBox.Avalonia;

namespace AlreLix.ViewModels;

/// <summary>The main menu: opens the calculator, the history, the profile and the set editors, and
/// switches the language.</summary>
public partial class MainMenuWindowViewModel : ViewModelBase
{
    private readonly Window _window;

    public MainMenuWindowViewModel(Window window)
    {
        _window = window;
        // This assigns the backing field, so building the menu neither saves the profile nor shows
        // the language message. Any language other than German is shown as English.
        selectedLanguage = LocalizationManager.CurrentCulture.TwoLetterISOLanguageName == "de" ? "Deutsch" : "English";
    }

    [ObservableProperty]
    private bool isMenuOpen;

    public List<string> Languages { get; } = new() { "Deutsch", "English" };

    [ObservableProperty]
    private string selectedLanguage;

    /// <summary>Texts already shown keep their language; windows opened later use the new one.</summary>
    async partial void OnSelectedLanguageChanged(string value)
    {
        // "Deutsch" selects German; any other value selects English.
        LocalizationManager.CurrentCulture = CultureInfo.GetCultureInfo(value == "Deutsch" ? "de" : "en");
        AppSession.Profile.PreferredLanguage = value;
        await ProfileStore.SaveAsync(AppSession.Profile);
        await MessageBoxManager.GetMessageBoxStandard(LocalizationManager.Get("LanguageChanged"),
            LocalizationManager.Get("LanguageChangedDescription")).ShowAsync();
    }

    [RelayCommand]
    private void ToggleMenu() => IsMenuOpen = !IsMenuOpen;

    [RelayCommand]
    private void OpenSavingsCalculator() => new CalculatorWindow().Show();

    [RelayCommand]
    private void OpenCalculationHistory() => new CalculationHistoryWindow().Show();

    [RelayCommand]
    private Task OpenProfile()
        => new ProfileWindow { DataContext = new ProfileWindowViewModel() }.ShowDialog(_window);

    /// <summary>
    /// A new manager is built from the current profile each time, and the dialog for a new set
    /// opens at once.
    /// </summary>
    [RelayCommand]
    private Task ManageEffortValues() => new EffortValuesManagerWindowViewModel().AddNewSetAsync(_window);

    [RelayCommand]
    private Task ManageWorksiteCosts() => new NewConstructionCostSetWindow().ShowDialog(_window);

    [RelayCommand]
    private void Exit(Window? window)
    {
        // Under a non-desktop lifetime the cast yields null, so only the passed window is closed.
        window?.Close();
        (Application.Current?.ApplicationLifetime as IClassicDesktopStyleApplicationLifetime)?.Shutdown();
    }
}
