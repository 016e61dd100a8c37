/*
 * Persists the local profile as profile.json in an AlreLix folder under the user's application
 * data. Loading returns a fresh profile when the file is missing or holds JSON null. Before
 * returning, it adds the standard effort set if absent. Saves pass through a single-slot
 * semaphore, so concurrent calls write one at a time.
 */
using System.IO;
using System.Text.Json;

namespace AlreLix.Classes;

public static class ProfileStore
{
    /// <summary>
    /// Profile lives under the per-user application data folder in a AlreLix subfolder.
    /// </summary>
    private static readonly string Folder =
        Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "AlreLix");

    private static readonly string FilePath = Path.Combine(Folder, "profile.json");
    private static readonly SemaphoreSlim _saveLock = new(1, 1);

    public static async Task<LocalProfile> LoadAsync()
    {
        var profile = !File.Exists(FilePath)
            ? new LocalProfile()
            : JsonSerializer.Deserialize<LocalProfile>(await File.ReadAllTextAsync(FilePath)) ??
              new LocalProfile();

        EnsureDefaultSet(profile);
        return profile;
    }

    private static void EnsureDefaultSet(LocalProfile profile)
    {
        // Sets are matched by name only, so a saved set carrying the standard name is kept
        // unchanged even if its values differ.
        if (profile.SavedSets.Any(s => s.Name ==
                                       AlreLix.Helpers.StandardEffortValues.StandardSetName))
            return;

        // The standard set is inserted at index 0 so it comes first, with its metric values copied
        // into Dto form. The profile file is not updated until SaveAsync runs.
        profile.SavedSets.Insert(0, new EffortValueSetDto
        {
            Name = AlreLix.Helpers.StandardEffortValues.StandardSetName,
            Values = AlreLix.Helpers.StandardEffortValues.GetMetricValues()
                .Select(v => new EffortValueDto
                {
                    Diameter = v.Diameter,
                    BarEffort = v.BarEffort,
                    MelmerenEffort = v.MelmerenEffort
                })
                .ToList()
        });
    }

    public static async Task SaveAsync(LocalProfile profile)
    {
        await _saveLock.WaitAsync();
        try
        {
            // The folder is created on the first save; LoadAsync never creates it.
            Directory.CreateDirectory(Folder);

            var json = JsonSerializer.Serialize(profile, new JsonSerializerOptions { WriteIndented = true });
            await File.WriteAllTextAsync(FilePath, json);
        }
        finally
        {
            // Releasing in finally means a failed write does not block later saves.
            _saveLock.Release();
        }
    }
}
