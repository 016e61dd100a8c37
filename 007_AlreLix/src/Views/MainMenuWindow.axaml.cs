/*
 * Loads the main menu window's markup, binds a view model given this window, and shows the version
 * in the title.
 */
using Avalonia.Controls;

namespace AlreLix.Views;

public partial class MainMenuWindow : Window
{
    public MainMenuWindow()
    {
        InitializeComponent();
        DataContext = new ViewModels.MainMenuWindowViewModel(this);
        Title = "AlreLix V" + Program.VersionStr;
    }
}
