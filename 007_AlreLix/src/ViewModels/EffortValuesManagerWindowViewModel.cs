using System.Collections.ObjectModel;
using Avalonia.Controls;
using AlreLix.Classes;
using AlreLix.Helpers;
using AlreLix.Views;

namespace AlreLix.ViewModels;

/// <summary>
/// The effort-value sets of the profile (the standard set first). New sets come from the
/// NewEffortValuesWindow and are stored in the profile, where the calculator offers them.
/// </summary>
public class EffortValuesManagerWindowViewModel : ViewModelBase
{
    public ObservableCollection<EffortValueSetViewModel> Sets { get; } =
        new(AppSession.Profile.SavedSets.Select(EffortValueSetViewModel.FromDto));

    public async Task AddNewSetAsync(Window owner)
    {
        var window = new NewEffortValuesWindow();
        var dialog = (NewEffortValuesWindowViewModel)window.DataContext!;
        dialog.Parent = this;
        if (await window.ShowDialog<bool>(owner) && dialog.ResultSet != null)
            await AddAsync(dialog.ResultSet);
    }

    /// <summary>A set with the name of an existing one replaces it.</summary>
    public async Task AddAsync(EffortValueSetViewModel set)
    {
        var old = Sets.FirstOrDefault(s => s.SetName == set.SetName);
        if (old != null) Sets[Sets.IndexOf(old)] = set;
        else Sets.Add(set);
        AppSession.Profile.SavedSets = Sets.Select(EffortValueSetConverter.ToDto).ToList();
        await ProfileStore.SaveAsync(AppSession.Profile);
    }
}
