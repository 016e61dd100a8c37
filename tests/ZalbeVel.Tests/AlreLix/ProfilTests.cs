/*
 * Fills the profile window's fields, saves them through its command, then loads the profile anew
 * from ProfileStore. It checks that the personal fields round-trip and that the first saved set is
 * the standard one. It shares the AlreLix collection because it writes the same stored profile.
 */
using AlreLix.Classes;
using AlreLix.Helpers;
using AlreLix.ViewModels;
using System.Reactive.Linq;
using Xunit;

namespace ZalbeVel.Tests.AlreLix;

[Collection("AlreLix")]
public class ProfilTests
{
    [Fact]
    public async Task ProfilWirdGespeichertUndWiederGeladen()
    {
        AppSession.Profile = await ProfileStore.LoadAsync();
        var profil = new ProfileWindowViewModel { FirstName = "Anna", LastName = "Muster", Company = "Bau GmbH", City = "Köln", SelectedCountry = "Germany" };
        await profil.SaveProfileCommand.Execute(null);

        var geladen = await ProfileStore.LoadAsync();
        Assert.Equal(("Anna", "Muster", "Bau GmbH", "Köln", "Germany"),
            (geladen.FirstName, geladen.LastName, geladen.Company, geladen.City, geladen.Country));
        Assert.Equal(StandardEffortValues.StandardSetName, geladen.SavedSets[0].Name);
    }
}
