using CommunityToolkit.Mvvm.ComponentModel;

namespace AlreLix.ViewModels;

/// <summary>Title, question and the text typed into an InputDialogWindow.</summary>
public partial class InputDialogWindowViewModel : ViewModelBase
{
    public InputDialogWindowViewModel(string title, string message)
    {
        Title = title;
        Message = message;
    }

    public string Title { get; }
    public string Message { get; }

    [ObservableProperty]
    private string? input;
}
