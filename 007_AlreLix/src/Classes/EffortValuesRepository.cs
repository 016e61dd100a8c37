/*
 * Loads and saves one user's effort value sets as indented JSON. The file is named after the user
 * id and resolved relative to the current working directory.
 */
using System.IO;
using System.Text.Json;

namespace AlreLix.Classes;

public static class EffortValuesRepository
{
    private static string GetFile(string userId)
        => $"EffortValues_{userId}.json";

    public static List<EffortValueSetDto> LoadSets(string userId)
    {
        var path = GetFile(userId);
        // A missing file gives an empty list, and so does a file containing JSON null.
        if (!File.Exists(path)) return new();

        var json = File.ReadAllText(path);
        return System.Text.Json.JsonSerializer.Deserialize<List<EffortValueSetDto>>(json)
               ?? new();
    }

    public static void SaveSets(string userId, List<EffortValueSetDto> sets)
    {
        var path = GetFile(userId);
        var json = System.Text.Json.JsonSerializer.Serialize(sets, new JsonSerializerOptions{WriteIndented = true});
        // Each save replaces the whole file.
        File.WriteAllText(path, json);
    }
}
