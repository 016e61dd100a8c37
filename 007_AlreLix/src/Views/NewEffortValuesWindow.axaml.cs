/*
 * Loads the window's markup, then attaches a new view model and gives that view model a reference
 * back to this window.
 */
using Avalonia.Controls;
using Avalonia.Markup.Xaml;
using AlreLix.ViewModels;

namespace AlreLix.Views;

public partial class NewEffortValuesWindow : Window
{
    public NewEffortValuesWindow()
    {
        InitializeComponent();

        DataContext = new NewEffortValuesWindowViewModel();
        var model = DataContext as NewEffortValuesWindowViewModel;

        if (model != null)
            model.Window = this;
    }

    private void InitializeComponent()
    {
        AvaloniaXamlLoader.Load(this);
    }
}
