/*
 * Window that creates its own view model and has it reload each time the window opens.
 */
using System;
using Avalonia.Controls;
using AlreLix.Classes;
using AlreLix.Localization;
using AlreLix.ViewModels;

namespace AlreLix.Views;

public partial class CalculationHistoryWindow : Window
{
    public CalculationHistoryWindow()
    {
        InitializeComponent();
        DataContext = new CalculationHistoryWindowViewModel();
        Title = "AlreLix V" + Program.VersionStr + " - " + LocalizationManager.Get("CalculationHistory");
    }

    /// <summary>
    /// If DataContext was replaced with another type, the cast yields null and Reload is skipped.
    /// </summary>
    protected override void OnOpened(EventArgs e)
    {
        base.OnOpened(e);
        (DataContext as CalculationHistoryWindowViewModel)?.Reload();
    }
}
