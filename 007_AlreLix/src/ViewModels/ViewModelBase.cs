/*
 * Empty base class that gives view models CommunityToolkit's ObservableObject change notification.
 */
using CommunityToolkit.Mvvm.ComponentModel;

namespace AlreLix.ViewModels;

public class ViewModelBase : ObservableObject
{
}
