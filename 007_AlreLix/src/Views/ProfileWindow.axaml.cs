/*
 * Avalonia window whose constructor only loads the layout declared in its markup.
 */
using Avalonia.Controls;
using Avalonia.Interactivity;
using Avalonia.Media.Imaging;
using Avalonia.Platform.Storage;

namespace AlreLix.Views;

public partial class ProfileWindow : Window
{
    public ProfileWindow()
    {
        // Builds the controls from the markup; without this call the window shows nothing.
        this.InitializeComponent();
    }
}
