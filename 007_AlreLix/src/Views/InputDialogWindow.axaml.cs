using Avalonia.Controls;
using Avalonia.Interactivity;
using AlreLix.ViewModels;

namespace AlreLix.Views
{
    public partial class InputDialogWindow : Window
    {
        public InputDialogWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// If the DataContext is not an InputDialogWindowViewModel, OK does nothing and the window
        /// stays open.
        /// </summary>
        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            // Wir holen uns den Eingabewert aus dem ViewModel
            if (DataContext is InputDialogWindowViewModel vm)
            {
                this.Close(vm.Input); // Gibt den String-Wert an den Aufrufer zurück
            }
        }

        /// <summary>
        /// Closing with null is how the caller tells a cancel from an empty confirmed entry.
        /// </summary>
        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            this.Close(null); // Gibt null zurück, wenn der Benutzer abgebrochen hat
        }
    }
}
