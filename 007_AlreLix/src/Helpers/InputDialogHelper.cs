using System.Threading.Tasks;
using Avalonia.Controls;
using AlreLix.ViewModels;
using AlreLix.Views;

namespace AlreLix.Helpers
{
    public static class InputDialogHelper
    {
        /// <summary>
        /// Öffnet einen InputDialog.
        /// - Wenn owner != null und sichtbar → ShowDialog
        /// - Sonst                          → Show + TCS
        /// </summary>
        public static Task<string?> ShowAsync(
            Window? owner,
            string title,
            string message)
        {
            // Returns the entered text, or whatever the view model's Input holds when the window
            // closes.
            var dialog = new InputDialogWindow
            {
                DataContext = new InputDialogWindowViewModel(title, message)
            };

            // 🔹 Normalfall: Owner vorhanden
            if (owner != null && owner.IsVisible)
            {
                // WICHTIG: ShowDialog<string?> liefert immer string?
                return dialog.ShowDialog<string?>(owner);
            }

            // 🔸 Fallback: kein Owner → Show + TCS
            var tcs = new TaskCompletionSource<string?>();

            // The result is read when the window closes, however it was closed.
            dialog.Closed += (_, _) =>
            {
                string? result =
                    (dialog.DataContext as InputDialogWindowViewModel)
                    ?.Input;

                // TrySetResult ignores a second completion, so extra Closed events cannot throw.
                tcs.TrySetResult(result);
            };

            dialog.Show();
            return tcs.Task;
        }
    }
}
