// Stand-in for MsBox.Avalonia (MessageBoxManager.GetMessageBoxStandard(...).ShowAsync()): a small
// Avalonia window with the text and one button per answer; ShowAsync yields the button clicked.
using Avalonia.Controls;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.Layout;
using MsBox.Avalonia.Base;
using MsBox.Avalonia.Enums;

namespace MsBox.Avalonia.Enums
{
    public enum ButtonEnum { Ok, OkCancel, YesNo, YesNoCancel }
    public enum ButtonResult { Ok, Yes, No, Cancel, None }
    public enum Icon { None, Info, Warning, Error, Question, Success }
}

namespace MsBox.Avalonia.Base
{
    public interface IMsBox<T>
    {
        /// <summary>Shows the box (modal to the active window, if there is one) and yields the answer.</summary>
        Task<T> ShowAsync();
    }
}

namespace MsBox.Avalonia
{
    public static class MessageBoxManager
    {
        /// <summary>
        /// The icon and windowIcon arguments are ignored in this stub, so the box shows only its
        /// text and buttons, unlike MsBox.Avalonia, which draws the chosen icon in the box.
        /// </summary>
        public static IMsBox<ButtonResult> GetMessageBoxStandard(string title, string text,
            ButtonEnum @enum = ButtonEnum.Ok, Icon icon = Icon.None, WindowIcon windowIcon = null,
            WindowStartupLocation windowStartupLocation = WindowStartupLocation.CenterScreen)
            => new StandardMessageBox(title, text, @enum, windowStartupLocation);

        private sealed class StandardMessageBox(string title, string text, ButtonEnum buttons,
            WindowStartupLocation location) : IMsBox<ButtonResult>
        {
            public async Task<ButtonResult> ShowAsync()
            {
                // Closing the box without a button gives None.
                var result = ButtonResult.None;
                var window = new Window
                {
                    Title = title, SizeToContent = SizeToContent.WidthAndHeight, MinWidth = 300,
                    MaxWidth = 600, CanResize = false, WindowStartupLocation = location
                };
                var knoepfe = new StackPanel
                {
                    Orientation = Orientation.Horizontal, Spacing = 10,
                    HorizontalAlignment = HorizontalAlignment.Right
                };
                ButtonResult[] antworten = buttons switch
                {
                    ButtonEnum.OkCancel => [ButtonResult.Ok, ButtonResult.Cancel],
                    ButtonEnum.YesNo => [ButtonResult.Yes, ButtonResult.No],
                    ButtonEnum.YesNoCancel => [ButtonResult.Yes, ButtonResult.No, ButtonResult.Cancel],
                    _ => [ButtonResult.Ok],
                };
                foreach (var antwort in antworten)
                {
                    var knopf = new Button { Content = antwort.ToString(), MinWidth = 80 };
                    knopf.Click += (_, _) => { result = antwort; window.Close(); };
                    knoepfe.Children.Add(knopf);
                }
                window.Content = new StackPanel
                {
                    Margin = new global::Avalonia.Thickness(20), Spacing = 20,
                    Children = { new TextBlock { Text = text, TextWrapping = global::Avalonia.Media.TextWrapping.Wrap }, knoepfe }
                };

                var owner = (global::Avalonia.Application.Current?.ApplicationLifetime as IClassicDesktopStyleApplicationLifetime)
                    ?.Windows.FirstOrDefault(w => w.IsActive && w.IsVisible);
                if (owner != null)
                    await window.ShowDialog(owner);
                else
                {
                    var closed = new TaskCompletionSource();
                    window.Closed += (_, _) => closed.TrySetResult();
                    window.Show();
                    await closed.Task;
                }
                return result;
            }
        }
    }
}
