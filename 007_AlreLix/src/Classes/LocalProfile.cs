namespace AlreLix.Classes;

/// <summary>
/// The local user's profile with everything the program keeps: contact data for the PDF cover,
/// language and currency, the effort-value sets, the worksite cost sets and the saved calculations.
/// ProfileStore writes it to profile.json.
/// </summary>
public class LocalProfile
{
    public string FirstName { get; set; } = "";
    public string LastName { get; set; } = "";
    public string Company { get; set; } = "";
    public string Address { get; set; } = "";
    public string? ZipCode { get; set; }
    public string? City { get; set; }
    public string? Country { get; set; }
    public string Email { get; set; } = "";
    public string Phone { get; set; } = "";
    public string? LogoPath { get; set; }

    /// <summary>"Deutsch" or "English"; null follows the system language.</summary>
    public string? PreferredLanguage { get; set; }
    public string? PreferredCurrency { get; set; }

    public List<EffortValueSetDto> SavedSets { get; set; } = new();
    public List<ConstructionCostSetDto> SavedConstructionCostSets { get; set; } = new();
    public List<SavedCalculation> SavedCalculations { get; set; } = new();
}
