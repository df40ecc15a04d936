/*
 * Runs a WPF label whose texts, position, size, colour and font are read from and written back to
 * an XML element that DynamicAspectData.GetLabelConfig finds by container and label name. Load
 * creates the label, adds it to the container's panel and then fills it from that element. In
 * design mode a click opens a modal configuration form; confirming saves the control's state into
 * the XML, and the label then reloads from the XML either way. Langues maps a language id to its
 * text, and SetContent and ContentFormat climb the container chain to the nearest DynamicGrid to
 * choose the text for its language, falling back to "fr". DesignSelect and DesignUnselect swap the
 * dashed design-mode border between two dash patterns.
 */
using Dice.DynamicWindow.Controls.Config;
using Dice.DynamicWindow.Data;
using Serilog;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Xml.Linq;
using System.Globalization;

namespace Dice.DynamicWindow.Controls;

/// <summary>
/// Control graphique contenant un texte
/// </summary>
public class DynamicLabel : Label, IConfigControl
{
    /// <summary>
    /// Créer un nouveau control DynamicLabel
    /// </summary>
    /// <param name="item">Paramètre de configuration du Xaml</param>
    /// <param name="configContainer">Control parent implémentant IConfigControl</param>
    public static DynamicLabel Load(XElement item, IConfigContainer configContainer)
    {
        // Name comes from the XML attribute and later serves as the lookup key for GetLabelConfig,
        // so it must be set before LoadConfigData runs; a missing attribute leaves it null.
        DynamicLabel result = new(configContainer)
        {
            Name = item.Attribute("Name")?.Value,
        };
        // The label is added to the panel before its config is loaded; if the container returns no
        // panel, the label is still configured but shown nowhere.
        configContainer.GetControlContainer()?.Children.Add(result);
        // Charger la config
        result.LoadConfigData();
        return result;
    }

    /// <summary>
    /// Loaded from the "Mandatory" attribute and written back only when true, so an absent
    /// attribute means false.
    /// </summary>
    public bool Mandatory { get; private set; } = false;
    /// <summary>
    /// Maps a language id such as "fr" to the label text. LoadConfigData rebuilds it from the
    /// container aspect's language list, so ids missing from that list are dropped at the next
    /// save.
    /// </summary>
    public Dictionary<string, string> Langues = [];

    /// <summary>
    /// This constructor leaves ConfigContainer null, so LoadConfigData returns at once and
    /// SaveConfigData writes nothing.
    /// </summary>
    public DynamicLabel()
    {

    }

    public DynamicLabel(IConfigContainer configContainer)
    {
        this.ConfigContainer = configContainer;
        // Placeholder that stays shown until LoadConfigData finds an XML element and replaces
        // Content.
        this.Content = "test";
        // En mode design, ajouter un évenement clic pour pouvoir configurer le label
        if (DynamicWindow.IsModeDesign)
        {
            // The handler is attached only if design mode holds at construction; a later change of
            // mode neither adds nor removes it.
            this.MouseDown += DynamicLabel_MouseDown;
        }
    }

    /// <summary>
    /// En mode dessin, ouvrir la configuration au clic
    /// </summary>
    private void DynamicLabel_MouseDown(object sender, MouseButtonEventArgs e)
    {
        ShowConfig();
    }

    /// <summary>
    /// Sauvegarder les données de l'emplacement du label
    /// </summary>
    private void SaveConfigData()
    {
        if (DynamicWindow.IsModeDesign && this.ConfigContainer != null)
        {
            XElement? labelConfig = 
                DynamicAspectData.GetLabelConfig(this.ConfigContainer, this.Name);
            if (labelConfig != null)
            {
                // RemoveAll clears every attribute and child element, so the element is rebuilt
                // entirely from the control's current state and anything not written below is
                // lost.
                labelConfig.RemoveAll();
                labelConfig.Add(new XAttribute("Name", this.Name));
                if (Mandatory)
                {
                    labelConfig.Add(new XAttribute("Mandatory", Mandatory));
                }
                // Hidden state is carried by Opacity, because LoadConfigData shows hidden labels
                // at 0.5 in design mode; any opacity other than 1 writes Visible=false, otherwise
                // the attribute is omitted and loads as visible.
                if (this.Opacity != 1)
                {
                    labelConfig.Add(new XAttribute("Visible", false));
                }
                // Written and parsed in the invariant culture, so a file reads the same under any
                // culture.
                labelConfig.Add(new XAttribute("Left", this.Margin.Left.ToString(CultureInfo.InvariantCulture)));
                labelConfig.Add(new XAttribute("Top", this.Margin.Top.ToString(CultureInfo.InvariantCulture)));
                labelConfig.Add(new XAttribute("Width", this.Width.ToString(CultureInfo.InvariantCulture)));
                labelConfig.Add(new XAttribute("Height", this.Height.ToString(CultureInfo.InvariantCulture)));
                // Enum names such as "Center" match the switch cases in LoadConfigData.
                labelConfig.Add(new XAttribute("HorizontalContentAlignment", this.HorizontalContentAlignment.ToString()));
                labelConfig.Add(new XAttribute("VerticalContentAlignment", this.VerticalContentAlignment.ToString()));

                // Each text goes in its own "langue" element as CDATA, so markup characters stay
                // literal; a null text is saved as empty.
                foreach (var kp in Langues)
                {
                    labelConfig.Add(new XElement("langue",
                        new XAttribute("id", kp.Key),
                        new XCData(kp.Value ?? string.Empty)));
                }

                // Only a solid brush is saved, as decimal "R,G,B" such as "255,0,0"; alpha is not
                // kept, and any other brush leaves no Color attribute, which loads as black.
                if (this.Foreground is SolidColorBrush brush)
                {
                    labelConfig.Add(new XAttribute("Color", $"{brush.Color.R},{brush.Color.G},{brush.Color.B}"));
                }
                labelConfig.Add(new XAttribute("Font", this.FontFamily.Source));
                labelConfig.Add(new XAttribute("FontSize", this.FontSize.ToString(CultureInfo.InvariantCulture)));
                // Loading recognises only "Italic", so any other style name reloads as Normal.
                labelConfig.Add(new XAttribute("FontStyle", this.FontStyle.ToString()));
                labelConfig.Add(new XAttribute("FontWeight", this.FontWeight.ToString()));
                labelConfig.Add(new XAttribute("FontStretch", this.FontStretch.ToString()));
            }
        }

        // Runs whether or not anything was written, so the container is notified on every call.
        ConfigContainer?.ContentModified(this);
    }

    /// <summary>
    /// Conteneur parent utilisé
    /// </summary>
    public IConfigContainer? ConfigContainer { get; private set; }

    /// <summary>
    /// Charger les configurations depuis la config
    /// </summary>
    public void LoadConfigData()
    {
        // Without a container the XML element cannot be located.
        if (ConfigContainer == null)
        {
            return;
        }

        var labelData =
            DynamicAspectData.GetLabelConfig(this.ConfigContainer, this.Name);

        // If no element is found, every property keeps its current value, including the "test"
        // placeholder.
        if (labelData != null)
        {
            // An absent attribute parses as "False"; text other than true or false
            // (case-insensitive) makes bool.Parse throw.
            this.Mandatory = bool.Parse(labelData.Attribute("Mandatory")?.Value ?? $"{false}");
            var visibleAttribute = labelData.Attribute("Visible");
            // Design mode keeps hidden labels visible so they can still be clicked; they are
            // dimmed to half opacity below instead.
            if (visibleAttribute == null || bool.Parse(visibleAttribute.Value) || DynamicWindow.IsModeDesign)
            {
                this.Visibility = Visibility.Visible;
            }
            else
            {
                this.Visibility = Visibility.Collapsed;
            }

            if (DynamicWindow.IsModeDesign)
            {
                this.BorderThickness = new Thickness(1);
                this.BorderBrush = Brushes.Black;
                if (visibleAttribute == null || bool.Parse(visibleAttribute.Value))
                {
                    this.Opacity = 1;
                }
                else
                {
                    this.Opacity = 0.5;
                }
            }
            else
            {
                this.BorderThickness = new Thickness(0);
                this.BorderBrush = null;
            }
            // Sauvegarder les langues puis identifier le contenu en français
            // Il sera recalculer après en fonction de leur langue choisi
            Langues = [];
            // Only languages listed by the container's aspect are kept; one with no matching
            // "langue" element gets "?". Example: aspect lists fr and en, XML has only fr, so en
            // maps to "?".
            foreach (var kp in this.ConfigContainer?.Aspect?.Langues ?? [])
            {
                Langues.Add(kp.Key, labelData.Elements("langue")
                    .FirstOrDefault(f => f.Attribute("id")?.Value == kp.Key)?.Value ?? "?");
            }
            // The first display uses French; SetContent, ContentFormat and UpdateLangue later
            // choose by the grid's language.
            this.Content = Langues.TryGetValue("fr", out string? value) ? value : "?";
            // Top-left alignment makes Margin.Left and Margin.Top act as coordinates inside the
            // parent.
            this.HorizontalAlignment = HorizontalAlignment.Left;
            this.VerticalAlignment = VerticalAlignment.Top;
            double left = double.Parse(labelData.Attribute("Left")?.Value ?? "0", CultureInfo.InvariantCulture);
            double top = double.Parse(labelData.Attribute("Top")?.Value ?? "0", CultureInfo.InvariantCulture);
            this.Margin = new Thickness(left, top, 0, 0);
            // A missing Width or Height parses to 0.
            this.Width = double.Parse(labelData.Attribute("Width")?.Value ?? "0", CultureInfo.InvariantCulture);
            this.Height = double.Parse(labelData.Attribute("Height")?.Value ?? "0", CultureInfo.InvariantCulture);
            if (labelData.Attribute("HorizontalContentAlignment") == null)
            {
                this.HorizontalContentAlignment = HorizontalAlignment.Left;
            }
            else
            {
                this.HorizontalContentAlignment = labelData.Attribute("HorizontalContentAlignment")?.Value switch
                {
                    "Left" => HorizontalAlignment.Left,
                    "Center" => HorizontalAlignment.Center,
                    "Right" => HorizontalAlignment.Right,
                    _ => HorizontalAlignment.Left,
                };
            }
            if (labelData.Attribute("VerticalContentAlignment") == null)
            {
                // Bottom is the default both when the attribute is absent and when its value is
                // unrecognised.
                this.VerticalContentAlignment = VerticalAlignment.Bottom;
            }
            else
            {
                this.VerticalContentAlignment = labelData.Attribute("VerticalContentAlignment")?.Value switch
                {
                    "Top" => VerticalAlignment.Top,
                    "Center" => VerticalAlignment.Center,
                    "Bottom" => VerticalAlignment.Bottom,
                    _ => VerticalAlignment.Bottom,
                };
            }
            if (labelData.Attribute("Color") == null)
            {
                this.Foreground = new SolidColorBrush(Colors.Black);
            }
            else
            {
                // Expects three comma-separated values from 0 to 255; fewer parts or an
                // out-of-range value throws during parsing.
                var colorText = labelData.Attribute("Color")?.Value.Split(',') ?? [];
                this.Foreground = new SolidColorBrush(Color.FromRgb(
                    byte.Parse(colorText[0]),
                    byte.Parse(colorText[1]),
                    byte.Parse(colorText[2])));
            }

            // Basic font properties
            this.FontFamily = new FontFamily(labelData.Attribute("Font")?.Value ?? "Tahoma");
            // Size 11 when the attribute is absent.
            this.FontSize = float.Parse(labelData.Attribute("FontSize")?.Value ?? "11", CultureInfo.InvariantCulture);
            if (labelData.Attribute("FontStyle") == null)
            {
                this.FontStyle = FontStyles.Normal;
            }
            else
            {
                this.FontStyle = labelData.Attribute("FontStyle")?.Value == "Italic" ? FontStyles.Italic : FontStyles.Normal;
            }
            if (labelData.Attribute("FontWeight") == null)
            {
                this.FontWeight = FontWeights.Normal;
            }
            else
            {
                this.FontWeight = labelData.Attribute("FontWeight")?.Value switch
                {
                    "Thin" => FontWeights.Thin,
                    "ExtraLight" => FontWeights.ExtraLight,
                    "Light" => FontWeights.Light,
                    "Medium" => FontWeights.Medium,
                    "SemiBold" => FontWeights.SemiBold,
                    "Bold" => FontWeights.Bold,
                    "ExtraBold" => FontWeights.ExtraBold,
                    "Black" => FontWeights.Black,
                    "ExtraBlack" => FontWeights.ExtraBlack,
                    _ => FontWeights.Normal
                };
            }
            if (labelData.Attribute("FontStretch") == null)
            {
                this.FontStretch = FontStretches.Normal;
            }
            else
            {
                this.FontStretch = labelData.Attribute("FontStretch")?.Value switch
                {
                    "UltraCondensed" => FontStretches.UltraCondensed,
                    "ExtraCondensed" => FontStretches.ExtraCondensed,
                    "Condensed" => FontStretches.Condensed,
                    "SemiCondensed" => FontStretches.SemiCondensed,
                    "SemiExpanded" => FontStretches.SemiExpanded,
                    "Expanded" => FontStretches.Expanded,
                    "ExtraExpanded" => FontStretches.ExtraExpanded,
                    "UltraExpanded" => FontStretches.UltraExpanded,
                    _ => FontStretches.Normal
                };
            }

            // In design mode the plain black border set above is replaced by a drawing brush with
            // a white fill and a dashed outline.
            if (DynamicWindow.IsModeDesign)
            {
                GeometryDrawing back = new();
                RectangleGeometry rectGeometry = new()
                {
                    Rect = new Rect
                    {
                        Width = this.Width,
                        Height = this.Height
                    }
                };
                back.Geometry = rectGeometry;

                // Define the Drawing with white background
                back.Brush = new SolidColorBrush(Colors.White);

                // Define the border
                Pen pen = new(Brushes.Black, 1);
                back.Pen = pen;

                // Dash pattern {0, 4} is the unselected look, the same one DesignUnselect
                // restores; DesignSelect uses {8, 8}.
                back.Pen.DashStyle = new DashStyle(new DoubleCollection() { 0, 4 }, 0);
                pen.MiterLimit = 0;

                // Freezing makes the drawing read-only, so the pen, dash style and miter limit
                // must be set before this call.
                back.Freeze();

                DrawingBrush drawingBrush = new()
                {
                    Drawing = back,
                    Stretch = Stretch.Fill,
                };
                // The rectangle is sized from Width and Height at load time; Stretch.Fill scales
                // it to the control's actual size.
                this.BorderBrush = drawingBrush;
            }
        }
    }

    /// <summary>
    /// Afficher le popup de configuration
    /// </summary>
    public void ShowConfig()
    {
        if (DynamicWindow.IsModeDesign)
        {
            FormConfigLabel form = new(this);
            // Windows Forms modal dialog; execution waits here until it closes.
            System.Windows.Forms.DialogResult result = form.ShowDialog();
            if (result == System.Windows.Forms.DialogResult.OK)
            {
                // Only an OK result writes the control's state into the XML.
                SaveConfigData();
            }
            // Reload happens after any result, so the control is reset to what the XML holds
            // whether or not the dialog was confirmed.
            LoadConfigData();
        }
    }

    /// <summary>
    /// Modifier la bordure si sélection
    /// </summary>
    public void DesignSelect()
    {
        // Same brush as the design-mode one in LoadConfigData but with {8, 8} dashes to mark the
        // selected label, sized from the current Width and Height.
        GeometryDrawing back = new();
        RectangleGeometry rectGeometry = new()
        {
            Rect = new Rect
            {
                Width = this.Width,
                Height = this.Height
            }
        };
        back.Geometry = rectGeometry;

        // Define the Drawing with white background
        back.Brush = new SolidColorBrush(Colors.White);

        // Define the border
        Pen pen = new(Brushes.Black, 1);
        back.Pen = pen;

        back.Pen.DashStyle = new DashStyle(new DoubleCollection() { 8, 8 }, 0);
        pen.MiterLimit = 0;

        back.Freeze();

        DrawingBrush drawingBrush = new()
        {
            Drawing = back,
            Stretch = Stretch.Fill,
        };
        this.BorderBrush = drawingBrush;
    }

    /// <summary>
    /// Modifier la bordure si non sélectionné
    /// </summary>
    public void DesignUnselect()
    {
        // Rebuilds the unselected design border, identical to the one LoadConfigData sets.
        GeometryDrawing back = new();
        RectangleGeometry rectGeometry = new()
        {
            Rect = new Rect
            {
                Width = this.Width,
                Height = this.Height
            }
        };
        back.Geometry = rectGeometry;

        // Define the Drawing with white background
        back.Brush = new SolidColorBrush(Colors.White);

        // Define the border
        Pen pen = new(Brushes.Black, 1);
        back.Pen = pen;

        back.Pen.DashStyle = new DashStyle(new DoubleCollection() { 0, 4 }, 0);
        pen.MiterLimit = 0;

        back.Freeze();

        DrawingBrush drawingBrush = new()
        {
            Drawing = back,
            Stretch = Stretch.Fill,
        };
        this.BorderBrush = drawingBrush;
    }

    public void SetContent(object text)
    {
        // Identifier la grid parente pour récupérer la langue
        IConfigContainer? currentContainer = ConfigContainer;
        // Climbs the chain: each container that is also an IConfigControl gives its own
        // ConfigContainer, until a DynamicGrid is reached or the chain ends in null.
        while (currentContainer != null && currentContainer is not DynamicGrid)
        {
            currentContainer = (currentContainer as IConfigControl)?.ConfigContainer;
        }
        // Sélectionner la langue
        string? contentText = null;
        var dynamicGrid = currentContainer as DynamicGrid;
        if (dynamicGrid != null && this.Langues != null)
        {
            if (!string.IsNullOrEmpty(dynamicGrid.Langue))
            {
                // The grid language is lowercased before lookup, so "FR" matches the key "fr"; a
                // language with no entry falls back to "fr".
                if (this.Langues.ContainsKey(dynamicGrid.Langue.ToLower()))
                {
                    contentText = this.Langues[dynamicGrid.Langue.ToLower()];
                }
                else if (this.Langues.TryGetValue("fr", out string? value))
                {
                    contentText = value;
                }
            }
        }
        // The looked-up text only decides whether anything shows: if it is non-blank, Content
        // becomes the text argument; with no grid, no language or no entry, Content is cleared.
        if (!string.IsNullOrWhiteSpace(contentText))
        {
            this.Content = text;
        }
        else
        {
            this.Content = null;
        }
    }

    public void ContentFormat(params object[] args)
    {
        // Identifier la grid parente pour récupérer la langue
        IConfigContainer? currentContainer = ConfigContainer;
        // Same container climb as SetContent; here the chosen text is used as a composite format
        // string.
        while (currentContainer != null && currentContainer is not DynamicGrid)
        {
            currentContainer = (currentContainer as IConfigControl)?.ConfigContainer;
        }
        string? contentText = null;
        string? culture = null;
        if (currentContainer is DynamicGrid dynamicGrid &&
            this.Langues != null && !string.IsNullOrEmpty(dynamicGrid.Langue))
        {
            if (this.Langues.ContainsKey(dynamicGrid.Langue.ToLower()))
            {
                // The lowercased language id also becomes the culture name used for formatting
                // below.
                contentText = this.Langues[dynamicGrid.Langue.ToLower()];
                culture = dynamicGrid.Langue.ToLower();
            }
            else if (this.Langues.TryGetValue("fr", out string? value))
            {
                contentText = value;
                culture = "fr";
            }
        }
        // With no arguments the text is shown as stored, so braces in it are never interpreted; it
        // is null if no text was found.
        if (args == null || args.Length == 0)
        {
            this.Content = contentText;
            return;
        }
        if (!string.IsNullOrWhiteSpace(contentText))
        {
            // The culture comes from the language id, with "fr" when none was set; an id that .NET
            // does not know as a culture name throws CultureNotFoundException. Example: "Total
            // {0:N1}" with 1234.5 under "fr" shows a space as group separator and a comma as
            // decimal mark.
            System.Globalization.CultureInfo cultureInfo = new(culture ?? "fr");
            // String.Format throws a FormatException if the text references an argument index
            // beyond args.
            this.Content = string.Format(cultureInfo, contentText, args);
        }
        else
        {
            this.Content = null;
        }
    }

    internal void UpdateLangue()
    {
        // Called without arguments, so the text is chosen again for the grid's current language
        // and shown unformatted, replacing any earlier formatted or SetContent value.
        this.ContentFormat();
    }
}
