/*
 * Builds the window, creating a view model only when none is set, then gives that view model this
 * window.
 */
using Avalonia.Controls;
using AlreLix.ViewModels;

namespace AlreLix.Views;

public partial class NewConstructionCostSetWindow : Window
{
  public NewConstructionCostSetWindow()
  {
    InitializeComponent();
    // The cast below throws if DataContext already holds another type.
    if (DataContext == null)
    {
      DataContext = new NewConstructionCostSetWindowViewModel();
    }
    ((NewConstructionCostSetWindowViewModel)DataContext).Window = this;
  }
}
