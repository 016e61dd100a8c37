/*
 * Shows the profile's saved calculations grouped by project and runs the history window's commands
 * on them. Reload rebuilds ProjectGroups from AppSession.Profile.SavedCalculations, with the
 * groups sorted by project name and each group's calculations sorted by Timestamp. Every command
 * that changes data edits the SavedCalculation objects or the profile list in place. It then calls
 * SpeichernAsync, which saves the whole profile and reloads, so the groups are rebuilt and never
 * patched. Dialogs are owned by the desktop window whose DataContext is this view model.
 */
using System.Collections.ObjectModel;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.Platform.Storage;
using AlreLix.Classes;
using AlreLix.Helpers;
using AlreLix.Localization;
using CommunityToolkit.Mvvm.Input;
using MsBox.Avalonia;
using MsBox.Avalonia.Enums;

namespace AlreLix.ViewModels;

/// <summary>
/// The saved calculations of the profile grouped by project: rename and delete projects and
/// elements, PDF of one element (to the desktop) and of a whole project.
/// </summary>
public partial class CalculationHistoryWindowViewModel : ViewModelBase
{
    public ObservableCollection<ProjectGroup> ProjectGroups { get; } = new();

    public CalculationHistoryWindowViewModel()
    {
        // Lets the calculator refresh an open history after saving.
        AppSession.CalculationHistoryVM = this;
        // Fills the groups at once, so a new window starts with the current profile.
        Reload();
    }

    public void Reload()
    {
        // Cleared first because Reload runs again after every save; without it the groups would be
        // duplicated.
        ProjectGroups.Clear();
        foreach (var g in AppSession.Profile.SavedCalculations.GroupBy(c => c.ProjectName).OrderBy(g => g.Key))
            ProjectGroups.Add(new ProjectGroup { ProjectName = g.Key, Calculations = g.OrderBy(c => c.Timestamp).ToList() });
    }

    /// <summary>
    /// Null outside a classic desktop lifetime, or when no open window has this view model as its
    /// DataContext.
    /// </summary>
    private Window? Owner => (Application.Current?.ApplicationLifetime as IClassicDesktopStyleApplicationLifetime)
        ?.Windows.FirstOrDefault(w => w.DataContext == this);

    /// <summary>
    /// The title and text arguments are localization keys, not texts; the task yields the button
    /// the user clicked.
    /// </summary>
    private static Task<ButtonResult> Meldung(string titleKey, string textKey, ButtonEnum buttons = ButtonEnum.Ok)
        => MessageBoxManager.GetMessageBoxStandard(LocalizationManager.Get(titleKey), LocalizationManager.Get(textKey), buttons).ShowAsync();

    private async Task SpeichernAsync()
    {
        // Saves before reloading, so the list shows the saved state; if saving throws, Reload is
        // skipped and the exception leaves the command.
        await ProfileStore.SaveAsync(AppSession.Profile);
        Reload();
    }

    [RelayCommand]
    private async Task ProjectReport(ProjectGroup group)
    {
        // Without an owner window no picker opens, so path stays null and the report ends
        // silently.
        var file = Owner == null ? null : await Owner.StorageProvider.SaveFilePickerAsync(new FilePickerSaveOptions
        {
            Title = LocalizationManager.Get("ProjectSavePdf"),
            SuggestedFileName = group.ProjectName + ".pdf",
            DefaultExtension = "pdf",
        });
        // Null when the picker was cancelled or the chosen item has no local file path; either way
        // nothing is written.
        var path = file?.TryGetLocalPath();
        if (path == null) return;
        try
        {
            // The group's calculations are already in Timestamp order from Reload. Any export
            // exception is shown with its message instead of propagating.
            PdfExporter.ExportProject(group.Calculations, path, AppSession.Profile);
            await Meldung("Success", "ProjectPdfCreated");
        }
        catch (Exception ex)
        {
            await MessageBoxManager.GetMessageBoxStandard(LocalizationManager.Get("Error"),
                LocalizationManager.Get("ProjectPdfNotCreated") + "\n" + ex.Message).ShowAsync();
        }
    }

    [RelayCommand]
    private async Task RenameProject(ProjectGroup group)
    {
        var name = await InputDialogHelper.ShowAsync(Owner, LocalizationManager.Get("RenameProject"), LocalizationManager.Get("NewProjectName"));
        // Empty, blank or unchanged input ends without saving.
        if (string.IsNullOrWhiteSpace(name) || name == group.ProjectName) return;
        // Checked against all saved calculations, so a rename can never merge two projects into
        // one group.
        if (AppSession.Profile.SavedCalculations.Any(c => c.ProjectName == name))
        {
            await Meldung("Error", "ProjectWithNameExists");
            return;
        }
        foreach (var calc in group.Calculations) calc.ProjectName = name;
        await SpeichernAsync();
    }

    [RelayCommand]
    private async Task DeleteProject(ProjectGroup group)
    {
        if (await Meldung("ConfirmDeletion", "ConfirmDeleteProject", ButtonEnum.YesNo) != ButtonResult.Yes) return;
        // Removes each saved calculation that the group's list contains (by Equals), that is, the
        // whole project.
        AppSession.Profile.SavedCalculations.RemoveAll(group.Calculations.Contains);
        await SpeichernAsync();
    }

    /// <summary>Writes the element's PDF to the desktop as "Project_Element.pdf".</summary>
    [RelayCommand]
    private async Task ExportShortOverview(SavedCalculation calc)
    {
        try
        {
            // The file goes to the current user's desktop, named from the project and element
            // names, for example project "Bridge" and element "Slab" give Bridge_Slab.pdf.
            var path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory),
                $"{calc.ProjectName}_{calc.ComponentName}.pdf");
            PdfExporter.ExportCalculation(calc, path, AppSession.Profile);
            await Meldung("Success", "PdfSaveSucess");
        }
        catch (Exception ex)
        {
            await MessageBoxManager.GetMessageBoxStandard(LocalizationManager.Get("Error"),
                LocalizationManager.Get("PdfSaveFailed") + "\n" + ex.Message).ShowAsync();
        }
    }

    [RelayCommand]
    private async Task RenameCalculation(SavedCalculation calc)
    {
        var name = await InputDialogHelper.ShowAsync(Owner, LocalizationManager.Get("Rename"), LocalizationManager.Get("NewStructuralElement"));
        // Unlike project names, element names are not checked for duplicates; only blank input is
        // rejected.
        if (string.IsNullOrWhiteSpace(name)) return;
        calc.ComponentName = name;
        await SpeichernAsync();
    }

    [RelayCommand]
    private async Task DeleteCalculation(SavedCalculation calc)
    {
        if (await Meldung("ConfirmDeletion", "ConfirmDeleteComponent", ButtonEnum.YesNo) != ButtonResult.Yes) return;
        // List.Remove takes out only the first entry equal to calc.
        AppSession.Profile.SavedCalculations.Remove(calc);
        await SpeichernAsync();
    }

    /// <summary>
    /// Does nothing when no owning window is found.
    /// </summary>
    [RelayCommand]
    private void BackToMainMenu() => Owner?.Close();
}
