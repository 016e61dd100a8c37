/*
 * Dialog that gathers a project and component name, closing with true on save or false on cancel
 * so the caller's awaited result tells which happened.
 */
using Avalonia.Controls;
using Avalonia.Interactivity;

namespace AlreLix.Views;

public partial class SaveCalculationDialogWindow : Window
{
    public string ProjectName { get; private set; }
    public string ComponentName { get; private set; }

    public SaveCalculationDialogWindow()
    {
        InitializeComponent();
    }

    private void Save_Click(object sender, RoutedEventArgs e)
    {
        ProjectName = ProjectNameBox.Text;
        ComponentName = ComponentNameBox.Text;
        // Both names are set before closing, so the caller can read them once the dialog returns
        // true.
        Close(true);
    }

    private void Cancel_Click(object sender, RoutedEventArgs e)
    {
        // On cancel both names stay unset (null).
        Close(false);
    }
}
