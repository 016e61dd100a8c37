/*
 * Lets the user pick a single IFC file through the window's storage provider, using a localized
 * title and file filter.
 */
using Avalonia.Controls;
using Avalonia.Platform.Storage;
using AlreLix.Localization;

namespace AlreLix.Helpers;

public static class FileDialogHelper
{
    public static async Task<string?> PickIFCFileAsync(Window parent)
    {
        var sp = parent.StorageProvider;
        var files = await sp.OpenFilePickerAsync(new()
        {
            Title = LocalizationManager.Get("SelectIfcFile"),
            AllowMultiple = false,
            FileTypeFilter = new[] { new FilePickerFileType(LocalizationManager.Get("IfcFiles")) { Patterns = new[] { "*.ifc" } } }
        });
        // Returns null when the dialog is cancelled or when the picked item has no local file
        // path.
        return files.FirstOrDefault()?.TryGetLocalPath();
    }
}
