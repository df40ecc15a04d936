namespace PersoCarte.Config;

/// <summary>
/// The terminal's settings, kept as Settings.xml in App.DataPath by SettingsService.
/// </summary>
public class Settings
{
    private string _adresseServeur = string.Empty;

    /// <summary>Address of the ProductionCarte server, without its trailing '/'; empty until set.</summary>
    public string AdresseServeur
    {
        get => _adresseServeur;
        set => _adresseServeur = value ?? string.Empty;
    }

    public Guid TermId { get; set; }

    /// <summary>Empty for a station with a reader and no printer.</summary>
    public string EvolisPrinterName { get; set; }

    public string ReaderName { get; set; }

    /// <summary>Whether Paramètres asks for the lock code.</summary>
    public bool CodeVerrouillage { get; set; }

    /// <summary>The lock code that FormCode checks; it is set in the settings file only.</summary>
    public string CodeAcces { get; set; }
}
