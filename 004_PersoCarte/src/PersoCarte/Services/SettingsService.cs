using System.IO;
using System.Xml.Serialization;
using PersoCarte.Config;

namespace PersoCarte.Services;

/// <summary>
/// Loads and saves the settings as Settings.xml in App.DataPath.
/// </summary>
public static class SettingsService
{
    private static string FileName => Path.Combine(App.DataPath, "Settings.xml");

    /// <summary>The saved settings, or the defaults before the first save.</summary>
    public static Settings Load()
    {
        if (!File.Exists(FileName))
        {
            return new Settings();
        }
        using FileStream f = new(FileName, FileMode.Open);
        return new XmlSerializer(typeof(Settings)).Deserialize(f) as Settings ?? new Settings();
    }

    public static void Save(Settings settings)
    {
        Directory.CreateDirectory(App.DataPath);
        using FileStream f = new(FileName, FileMode.Create);
        new XmlSerializer(typeof(Settings)).Serialize(f, settings);
    }
}
