/*
 * Holds one XML layout document and keeps every registered DynamicGrid in step with it. Load and
 * Parse wait up to 100 ms for the mutex, ask each grid to unload its config data on the grid's
 * dispatcher, replace the document, and then call LoadConfig, which rebuilds the language table
 * and has each grid reload. Load also copies images and wave files found next to the XML into the
 * matching elements as base64 text, so a later Save writes a document that carries its own media.
 * The Get helpers return the first element of a given kind whose Name or Type attribute matches.
 */
using System.Globalization;
using System.IO;
using System.Windows.Threading;
using System.Xml.Linq;
using Dice.DynamicWindow.Controls;
using Serilog;


namespace Dice.DynamicWindow.Data;

public class DynamicAspectData
{
    /// <summary>
    /// Filled by LoadConfig from langues/langue elements, keyed by the id attribute; cleared on
    /// every reload.
    /// </summary>
    public Dictionary<string, string> Langues = new();


    /// <summary>
    /// Serialises Load and Parse; a caller that cannot take it within 100 ms gets false and nothing
    /// changes.
    /// </summary>
    private readonly Mutex _mutex = new();
    private static readonly ILogger _log = Log.ForContext<DynamicAspectData>();

    /// <summary>
    /// Grids notified on unload and reload, in registration order.
    /// </summary>
    private readonly List<DynamicGrid> _grids = new();


    public DynamicAspectData()
    {
    }

    public XDocument? Xml { get; private set; }

    /// <summary>
    /// Reads 100 when there is no document or no Width attribute; the setter truncates to int, so
    /// 1366.7 is stored as "1366", and does nothing if the attribute is absent.
    /// </summary>
    public decimal Width
    {
        get => decimal.Parse(Xml?.Root?.Attribute("Width")?.Value ?? "100");
        set
        {
            var attribute = Xml?.Root?.Attribute("Width");
            if (attribute == null)
                return;
            attribute.Value = ((int)value).ToString(CultureInfo.InvariantCulture);
        }
    }

    public decimal Height
    {
        get => decimal.Parse(Xml?.Root?.Attribute("Height")?.Value ?? "100");
        set
        {
            var attribute = Xml?.Root?.Attribute("Height");
            if (attribute == null)
                return;
            attribute.Value = ((int)value).ToString(CultureInfo.InvariantCulture);
        }
    }

    public bool Load(string filename)
    {
        _log.Debug("Begin Load");

        _log.Warning("Load({0})", filename);

        var result = false;
        if (_mutex.WaitOne(100))
        {
            try
            {
                // If a grid fails to unload, the old document is kept and Load returns false.
                if (UnloadConfig())
                    if (File.Exists(filename))
                    {
                        Xml = XDocument.Load(filename);
                        if (Xml?.Root != null)
                        {
                            // Only Width is checked, and both attributes are added together as a
                            // 1366 by 768 default.
                            if (Xml.Root.Attribute("Width") == null)
                            {
                                Xml.Root.Add(new XAttribute("Width", "1366"));
                                Xml.Root.Add(new XAttribute("Height", "768"));
                            }

                            var path = Path.GetDirectoryName(filename);

                            var directory = new DirectoryInfo(path);

                            foreach (var element in Xml.Root.Elements())
                            {
                                if (element.Name == "window")
                                {
                                    // Images for a window live in a subfolder named after the
                                    // window's Name attribute.
                                    var windowDirectory =
                                        new DirectoryInfo(Path.Combine(directory.FullName,
                                            element.Attribute("Name").Value));
                                    if (windowDirectory.Exists)
                                    {
                                        var files = windowDirectory.GetFiles();

                                        foreach (var fileInfo in files)
                                        {
                                            // Matches a file to a child element by base name,
                                            // ignoring case, so "Start.PNG" fills the element
                                            // named "start".
                                            var imageXMLElement = element.Elements().FirstOrDefault(w =>
                                                w.Attribute("Name").Value.Equals(
                                                    fileInfo.Name.Replace(fileInfo.Extension, ""),
                                                    StringComparison.CurrentCultureIgnoreCase));
                                            if (imageXMLElement != null)
                                            {
                                                using var image = System.Drawing.Image.FromFile(fileInfo.FullName);

                                                var s = new MemoryStream();
                                                // Animated="true" keeps GIF encoding so frames
                                                // survive; anything else is re-encoded as PNG.
                                                if (imageXMLElement.Attribute("Animated") != null &&
                                                    bool.Parse(imageXMLElement.Attribute("Animated").Value))
                                                    image.Save(s, System.Drawing.Imaging.ImageFormat.Gif);
                                                else
                                                    image.Save(s, System.Drawing.Imaging.ImageFormat.Png);

                                                // The image becomes the element's text content,
                                                // which is what the controls later decode.
                                                imageXMLElement.Value = Convert.ToBase64String(s.ToArray());
                                                imageXMLElement.Attribute("imageExt")?.Remove();
                                            }
                                        }
                                    }
                                }

                                // A wave is embedded only once, from "<Name>.wav" in the XML's own
                                // folder rather than the window subfolder; only the first match is
                                // read.
                                if (element.Name == "window" && !element.Elements("wave").Any())
                                {
                                    var wavefiles = directory.GetFiles(element.Attribute("Name").Value + ".wav");
                                    if (wavefiles.Length != 0)
                                    {
                                        using var fs = wavefiles[0].Open(FileMode.Open);
                                        var buffer = new byte[fs.Length];
                                        fs.ReadExactly(buffer, 0, (int)fs.Length);
                                        element.Add(new XElement("wave", Convert.ToBase64String(buffer)));
                                    }
                                }
                            }
                        }

                        // Reached only when the file exists; for a missing file the grids stay
                        // unloaded and Load returns false.
                        LoadConfig();
                        result = true;
                    }
            }
            catch (Exception ex)
            {
                _log.Error(ex, "Load");
            }
            finally
            {
                _mutex.ReleaseMutex();
            }
        }


        _log.Debug("End Load");
        return result;
    }

    public bool Parse(string text)
    {
        _log.Debug("Begin Parse");
        var result = false;
        if (_mutex.WaitOne(100))
        {
            try
            {
                if (UnloadConfig())
                {
                    Xml = XDocument.Parse(text);
                    LoadConfig();
                    result = true;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex, "Parse");
            }
            finally
            {
                _mutex.ReleaseMutex();
            }
        }


        _log.Debug("End Parse");
        return result;
    }

    public void Save(string filename)
    {
        Xml?.Save(filename);
    }


    /// <summary>
    /// Runs after every document swap; a duplicate langue id makes Dictionary.Add throw, which Load
    /// and Parse catch and report as false.
    /// </summary>
    public void LoadConfig()
    {
        Langues.Clear();
        if (Xml != null)
        {
            foreach (var langue in Xml?.Root?.Element("langues")?.Elements("langue") ?? Array.Empty<XElement>())
                Langues.Add(langue.Attribute("id").Value, langue.Value);
            // Invoke runs synchronously on each grid's UI thread, so this returns only after every
            // grid has reloaded.
            foreach (var grid in _grids)
                grid.Dispatcher.Invoke(DispatcherPriority.Normal,
                    new DispatcherOperationCallback(delegate { grid.LoadConfigData(); return null; }), null);
        }
    }

    /// <summary>
    /// Returns false if any grid throws; grids after the failing one are not unloaded.
    /// </summary>
    public bool UnloadConfig()
    {
        _log.Debug("Begin UnloadConfig");
        var result = false;

        try
        {
            foreach (var grid in _grids)
                grid.Dispatcher.Invoke(DispatcherPriority.Normal,
                    new DispatcherOperationCallback(delegate { grid.UnloadConfigData(); return null; }), null);
            result = true;
        }
        catch (Exception ex)
        {
            _log.Error(ex, "UnloadConfig");
        }


        _log.Debug("End UnloadConfig");
        return result;
    }


    internal XElement? GetWindowConfig(string name)
    {
        return Xml?.Root?.Elements("window").FirstOrDefault(f => f.Attribute("Name").Value == name);
    }

    internal XElement? GetUserControlConfig(string type)
    {
        return Xml?.Root?.Elements("userControl").FirstOrDefault(f => f.Attribute("Type").Value == type);
    }

    /// <summary>
    /// The static lookups search the container's own config element from GetConfig, not the
    /// document root.
    /// </summary>
    internal static XElement? GetLabelConfig(IConfigContainer configContainer, string name)
    {
        var config = configContainer.GetConfig();
        return config?.Elements("label").FirstOrDefault(f => f.Attribute("Name").Value == name);
    }

    internal static XElement? GetImageConfig(IConfigContainer configContainer, string name)
    {
        var config = configContainer.GetConfig();
        return config?.Elements("image").FirstOrDefault(f => f.Attribute("Name").Value == name);
    }

    internal XElement? GetResourceImageConfig(string name)
    {
        return Xml?.Root?.Element("resources")?.Elements("image").FirstOrDefault(f => f.Attribute("Name").Value == name);
    }

    internal static XElement? GetButtonConfig(IConfigContainer configContainer, string name)
    {
        var config = configContainer.GetConfig();
        return config?.Elements("button").FirstOrDefault(f => f.Attribute("Name").Value == name);
    }


    internal static XElement? GetUserControlConfig(IConfigContainer configContainer, string name)
    {
        var config = configContainer.GetConfig();
        return config?.Elements("userControl").FirstOrDefault(f => f.Attribute("Name").Value == name);
    }


    /// <summary>
    /// Registering the same grid twice has no effect.
    /// </summary>
    public void AddGrid(DynamicGrid customGrid)
    {
        _log.Warning("AddGrid : {0}", customGrid.Name);
        if (!_grids.Contains(customGrid))
            _grids.Add(customGrid);
    }
}
