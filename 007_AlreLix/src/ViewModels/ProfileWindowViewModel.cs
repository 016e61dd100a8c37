/*
 * Backs a window for editing the user profile. The constructor copies AppSession.Profile into
 * bindable properties and fills Countries from a list that is built once per process. The save
 * command copies those properties back into the same profile object, persists it through
 * ProfileStore and closes the window passed as its parameter. Choosing a logo skips that path:
 * LogoPath writes straight to the profile object. LogoImage lazily loads a bitmap from that path
 * and caches it, and the cache is dropped on every path change.
 */
using Avalonia.Controls;
using Avalonia.Media.Imaging;
using Avalonia.Platform.Storage;
using MsBox.Avalonia;
using MsBox.Avalonia.Enums;
using ReactiveUI;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reactive;
using System.Threading.Tasks;
using AlreLix.Classes;
using AlreLix.Localization;

namespace AlreLix.ViewModels;

public class ProfileWindowViewModel : ReactiveObject
{
    /// <summary>
    /// The profile object taken from AppSession at construction. Field edits stay in the properties
    /// below until a save, but LogoPath writes to this object at once.
    /// </summary>
    private LocalProfile _profile;
    private string _email;
    private string _phone;
    private string _firstName;
    private string _lastName;
    private string _company;
    private string _address;
    private string? _zipCode;
    private string? _city;
    private string? _selectedCountry;

    public string Email
    {
        get => _email;
        set => this.RaiseAndSetIfChanged(ref _email, value);
    }
    
    public string Phone
    {
        get => _phone;
        set => this.RaiseAndSetIfChanged(ref _phone, value);
    }

    public string FirstName
    {
        get => _firstName;
        set => this.RaiseAndSetIfChanged(ref _firstName, value);
    }

    public string LastName
    {
        get => _lastName;
        set => this.RaiseAndSetIfChanged(ref _lastName, value);
    }

    public string Company
    {
        get => _company;
        set => this.RaiseAndSetIfChanged(ref _company, value);
    }

    public string Address
    {
        get => _address;
        set => this.RaiseAndSetIfChanged(ref _address, value);
    }

    public string? ZipCode
    {
        get => _zipCode;
        set => this.RaiseAndSetIfChanged(ref _zipCode, value);
    }

    public string? City
    {
        get => _city;
        set => this.RaiseAndSetIfChanged(ref _city, value);
    }

    public string? SelectedCountry
    {
        get => _selectedCountry;
        set => this.RaiseAndSetIfChanged(ref _selectedCountry, value);
    }

    public ReactiveCommand<Window, Unit> SaveProfileCommand { get; }
    public ReactiveCommand<Window, Unit> SelectLogoCommand { get; }
    public ReactiveCommand<Window, Unit> CloseWindowCommand { get; }
    public ObservableCollection<string> Countries { get; } = new();
    /// <summary>
    /// Built on first use and shared by all instances, it holds one English region name per
    /// distinct region, sorted by name. Several cultures can map to the same region (de-CH, fr-CH
    /// and it-CH all give CH), so GroupBy keeps the first of each to avoid duplicate names.
    /// </summary>
    private static readonly Lazy<List<string>> _allCountries = new(() =>
        CultureInfo.GetCultures(CultureTypes.SpecificCultures)
            // Wine lists the invariant culture among the specific ones; it has no region.
            .Where(c => c.Name.Length > 0)
            .Select(c => new RegionInfo(c.Name))
            .GroupBy(r => r.Name)
            .Select(g => g.First())
            .OrderBy(r => r.EnglishName)
            .Select(r => r.EnglishName)
            .ToList());
    public ProfileWindowViewModel()
    {
        // The properties are filled before the commands are created, so the setters only raise
        // change notifications here.
        _profile = AppSession.Profile;        
        Email = _profile.Email;
        Phone = _profile.Phone;
        FirstName = _profile.FirstName;
        LastName = _profile.LastName;
        Company = _profile.Company;
        Address = _profile.Address;
        ZipCode = _profile.ZipCode;
        City = _profile.City;
        SelectedCountry = _profile.Country;

        LoadCountries();

        SaveProfileCommand = ReactiveCommand.CreateFromTask<Window, Unit>(async (w) =>
        {
            await SaveProfileAsync(w);
            return Unit.Default;
        });

        SelectLogoCommand = ReactiveCommand.CreateFromTask<Window, Unit>(async (w) =>
        {
            await SelectLogoAsync(w);
            return Unit.Default;
        });

        // Closes without copying anything back, so unsaved field edits are dropped. A logo chosen
        // in the meantime is already on the profile.
        CloseWindowCommand = ReactiveCommand.Create<Window, Unit>((w) =>
        {
            w?.Close();
            return Unit.Default;
        });
    }

    private void LoadCountries()
    {
        foreach (var country in _allCountries.Value)
        {
            Countries.Add(country);
        }
    }

    private async Task<Unit> SaveProfileAsync(Window? window)
    {
        try
        {
            // All fields are copied before saving. If SaveAsync throws, the profile object keeps
            // the new values, but the window stays open and the exception message is shown under
            // the localized ErrorWhilstSaving title.
            _profile.Email = Email;
            _profile.Phone = Phone;
            _profile.FirstName = FirstName;
            _profile.LastName = LastName;
            _profile.Company = Company;
            _profile.Address = Address;
            _profile.ZipCode = ZipCode;
            _profile.City = City;
            _profile.Country = SelectedCountry;
            
            await ProfileStore.SaveAsync(_profile);

            // Reached only when the save finished without throwing.
            window?.Close();
        }
        catch (Exception ex)
        {
            var messageBox = MessageBoxManager.GetMessageBoxStandard(
                LocalizationManager.Get("ErrorWhilstSaving"),
                ex.Message,
                ButtonEnum.Ok,
                Icon.None,
                null,
                Avalonia.Controls.WindowStartupLocation.CenterScreen
            );
            await messageBox.ShowAsync();
        }
        return Unit.Default;
    }

    private async Task<Unit> SelectLogoAsync(Window? window)
    {
        // Without a window there is no storage provider to open the picker from.
        if (window == null)
        {
            return Unit.Default;
        }

        var picker = new Avalonia.Platform.Storage.FilePickerOpenOptions
        {
            Title = LocalizationManager.Get("SelectLogo"),
            AllowMultiple = false,
            FileTypeFilter = new List<Avalonia.Platform.Storage.FilePickerFileType>
            {
                new Avalonia.Platform.Storage.FilePickerFileType(LocalizationManager.Get("Images"))
                {
                    Patterns = new[] { "*.png", "*.jpg", "*.jpeg" }
                }
            }
        };

        var files = await window.StorageProvider.OpenFilePickerAsync(picker);
        // Cancelling the picker yields no file, which ends the command without changing the logo.
        var file = files?.FirstOrDefault();

        if (file is null)
        {
            return Unit.Default;
        }

        // A file with a real file system path is used where it is, not copied.
        var localPath = file.TryGetLocalPath();
        if (localPath is not null)
        {
            LogoPath = localPath;
            return Unit.Default;
        }

        // Files without a local path are copied into the application data folder under AlreLix.
        var logoDir = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "AlreLix");
        Directory.CreateDirectory(logoDir);

        // The copy is always named logo plus the picked file's extension, so "Brand.PNG" becomes
        // "logo.PNG". File.Create overwrites an earlier copy with the same extension.
        var targetPath = Path.Combine(logoDir, "logo" + Path.GetExtension(file.Name));
        await using (var src = await file.OpenReadAsync())
        await using (var dst = File.Create(targetPath))
        {
            await src.CopyToAsync(dst);
        }

        LogoPath = targetPath;
        return Unit.Default;
    }

    private Bitmap? _logoImage;

    /// <summary>
    /// Returns null when no path is set, when the file no longer exists or when decoding fails. A
    /// failed load is not cached, so it is retried on every read.
    /// </summary>
    public Bitmap? LogoImage
    {
        get
        {
            if (string.IsNullOrWhiteSpace(_profile.LogoPath) || !File.Exists(_profile.LogoPath))
            {
                return null;
            }

            if (_logoImage == null)
            {
                try
                {
                    _logoImage = new Bitmap(_profile.LogoPath);
                }
                catch
                {
                    return null;
                }
            }
            return _logoImage;
        }
    }

    public string? LogoPath
    {
        get => _profile.LogoPath;
        set
        {
            // The cached bitmap is disposed so that the next LogoImage read decodes the new file.
            // LogoImage is raised too because it is derived from this path.
            _logoImage?.Dispose();
            _logoImage = null;

            _profile.LogoPath = value;
            this.RaisePropertyChanged(nameof(LogoPath));
            this.RaisePropertyChanged(nameof(LogoImage));
        }
    }
}
