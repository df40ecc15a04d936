/*
 * A WPF button whose position, size, visibility, mandatory flag and image come from a button
 * element in its container's config, found by the button's Name. Load creates the button, adds it
 * to the container's panel and applies the config. In design mode a click opens FormConfigButton;
 * on OK, SaveConfigData rewrites the element, and LoadConfigData then reapplies it either way.
 * Images are stored as base64 PNG text, and an empty image shows the Invisible resource at 25%
 * opacity, which the save step reads back as "not visible".
 */
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Xml.Linq;
using System.Globalization;
using Dice.DynamicWindow.Controls.Config;
using Dice.DynamicWindow.Data;
using Serilog;
using Brushes = System.Windows.Media.Brushes;
using Image = System.Windows.Controls.Image;
using Panel = System.Windows.Controls.Panel;
using Rectangle = System.Windows.Shapes.Rectangle;
using UserControl = System.Windows.Controls.UserControl;

namespace Dice.DynamicWindow.Controls;

public class DynamicButton : Button, IConfigControl
{
    public Dictionary<string, string> Langues = new();
    /// <summary>
    /// Base64 image written by SaveConfigData; seeded from the element in ShowConfig so an
    /// unchanged image is kept.
    /// </summary>
    private string imageBase64 = string.Empty;


    public static DynamicButton Load(XElement item, IConfigContainer configContainer)
    {
        var button = new DynamicButton(configContainer)
        {
            Name = item.Attribute("Name")?.Value
        };
        configContainer.GetControlContainer()?.Children.Add(button);
        button.LoadConfigData();
        return button;
    }

    public bool Mandatory { get; private set; }

    public DynamicButton()
    {
        Background = Brushes.Transparent;
    }

    public DynamicButton(IConfigContainer configContainer)
    {
        Background = Brushes.Transparent;
        ConfigContainer = configContainer;

        // Only buttons built in design mode open the config dialog on click.
        if (DynamicWindow.IsModeDesign)
            Click += DynamicButton_Click;
    }

    private void DynamicButton_Click(object sender, RoutedEventArgs e)
    {
        ShowConfig();
    }

    /// <summary>
    /// Only rewrites an existing button element; when none is found nothing is written, yet
    /// ContentModified is still raised.
    /// </summary>
    private void SaveConfigData()
    {
        if (ConfigContainer?.Aspect != null)
        {
            if (DynamicWindow.IsModeDesign)
            {
                var configButton = DynamicAspectData.GetButtonConfig(ConfigContainer, Name);
                // RemoveAll drops attributes and content; null entries passed to Add below are
                // skipped, so Mandatory and Visible appear only when they differ from the
                // defaults.
                configButton?.RemoveAll();
                if (configButton != null)
                    configButton.Add(
                        new XAttribute("Name", Name),
                        Mandatory ? new XAttribute("Mandatory", Mandatory) : null,
                        Opacity != 1 ? new XAttribute("Visible", false) : null,
                        new XAttribute("Left", Margin.Left.ToString(CultureInfo.InvariantCulture)),
                        new XAttribute("Top", Margin.Top.ToString(CultureInfo.InvariantCulture)),
                        new XAttribute("Width", Width.ToString(CultureInfo.InvariantCulture)),
                        new XAttribute("Height", Height.ToString(CultureInfo.InvariantCulture)),
                        Opacity == 1 && !string.IsNullOrEmpty(imageBase64) ? new XText(imageBase64) : null);
            }

            ConfigContainer?.ContentModified(this);
        }
    }


    public IConfigContainer? ConfigContainer { get; private set; }

    /// <summary>
    /// Missing attributes default to Visible true, Mandatory false and 0 for position and size.
    /// </summary>
    public void LoadConfigData()
    {
        if (ConfigContainer?.Aspect == null)
            return;

        var configButton = DynamicAspectData.GetButtonConfig(ConfigContainer, Name);
        var visible = bool.Parse(configButton?.Attribute("Visible")?.Value ?? $"{true}");
        Mandatory = bool.Parse(configButton?.Attribute("Mandatory")?.Value ?? $"{false}");

        // Hidden, not Collapsed, so the button keeps its space; design mode always shows it so it
        // can still be clicked and edited.
        if (visible || DynamicWindow.IsModeDesign)
            Visibility = Visibility.Visible;
        else
            Visibility = Visibility.Hidden;

        if (visible)
        {
            if (!string.IsNullOrEmpty(configButton?.Value))
            {
                SetBase64Image(configButton.Value);
            }
        }else if (DynamicWindow.IsModeDesign)
        {
            System.Drawing.Bitmap bitmap = Properties.Resources.Invisible;
            var rect = new Int32Rect(0, 0, bitmap.Width, bitmap.Height);
            var imgSrc = Imaging.CreateBitmapSourceFromHBitmap(bitmap.GetHbitmap(), IntPtr.Zero, rect,
                BitmapSizeOptions.FromEmptyOptions());
            var img = new Image { Source = imgSrc };

            Content = img;
            Opacity = 0.25;
        }

        // With top-left alignment the margin acts as an absolute offset, so Left=40, Top=10 places
        // the button 40 right and 10 down.
        HorizontalAlignment = HorizontalAlignment.Left;
        VerticalAlignment = VerticalAlignment.Top;
        var left = double.Parse(configButton?.Attribute("Left")?.Value ?? "0", CultureInfo.InvariantCulture);
        var top = double.Parse(configButton?.Attribute("Top")?.Value ?? "0", CultureInfo.InvariantCulture);
        Margin = new Thickness(left, top, 0, 0);
        Width = double.Parse(configButton?.Attribute("Width")?.Value ?? "0", CultureInfo.InvariantCulture);
        Height = double.Parse(configButton?.Attribute("Height")?.Value ?? "0", CultureInfo.InvariantCulture);
    }

    public void ShowConfig()
    {
        if (DynamicWindow.IsModeDesign)
            if (ConfigContainer?.Aspect != null)
            {
                var configButton = DynamicAspectData.GetButtonConfig(ConfigContainer, Name);

                imageBase64 = configButton?.Value ?? string.Empty;
                var frm = new FormConfigButton(this);

                if (frm.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    SaveConfigData();

                LoadConfigData();
            }
    }       

    public void DesignSelect()
    {
    }

    public void DesignUnselect()
    {
    }

    /// <summary>
    /// Uses only the "fr" entry: null args show the raw text in design mode only, an empty array
    /// leaves Content unchanged, and "Score {0}" with 5 gives "Score 5".
    /// </summary>
    public void ContentFormat(params object[] args)
    {
        if (Langues != null)
            if (Langues.ContainsKey("fr"))
            {
                if (args == null)
                {
                    if (DynamicWindow.IsModeDesign)
                        Content = Langues["fr"];
                }
                else
                {
                    if (args.Length != 0)
                        Content = string.Format(Langues["fr"], args);
                }
            }
    }

    public void SetImage(string filename)
    {
        // Re-encodes any readable image as PNG and keeps the base64 for saving.
        if (!string.IsNullOrEmpty(filename) && System.IO.File.Exists(filename))
        {
            using var image = System.Drawing.Image.FromFile(filename);

            var s = new MemoryStream();
            image.Save(s, System.Drawing.Imaging.ImageFormat.Png);
            imageBase64 = Convert.ToBase64String(s.ToArray());
            SetBase64Image(imageBase64);
        }
        else
        {
            // Clearing the image also drops opacity to 0.25, so the next save marks the button
            // Visible=false.
            imageBase64 = string.Empty;

            System.Drawing.Bitmap bitmap = Properties.Resources.Invisible;
            var rect = new Int32Rect(0, 0, bitmap.Width, bitmap.Height);
            var imgSrc = Imaging.CreateBitmapSourceFromHBitmap(bitmap.GetHbitmap(), IntPtr.Zero, rect,
                BitmapSizeOptions.FromEmptyOptions());
            var img = new Image { Source = imgSrc };

            Content = img;
            Opacity = 0.25;
        }
    }

    /// <summary>
    /// Empty or null bytes show the Invisible placeholder at 0.25 opacity; otherwise the image is
    /// decoded with System.Drawing and re-encoded as PNG for WPF.
    /// </summary>
    public void SetImage(byte[] image)
    {
        if (image == null || image.Length == 0)
        {
            System.Drawing.Bitmap bitmap = Properties.Resources.Invisible; 
            var rect = new Int32Rect(0, 0, bitmap.Width, bitmap.Height);
            var imgSrc = Imaging.CreateBitmapSourceFromHBitmap(bitmap.GetHbitmap(), IntPtr.Zero, rect,
                BitmapSizeOptions.FromEmptyOptions());
            var img = new Image { Source = imgSrc };

            Content = img;
            Opacity = 0.25;

            return;
        }

        var ms = new MemoryStream();
        ms.Write(image, 0, image.Length);
        ms.Position = 0;
        using var btImage = System.Drawing.Image.FromStream(ms);

        ms = new MemoryStream();
        btImage.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
        ms.Position = 0;

        var bitmapImage = new BitmapImage();
        bitmapImage.BeginInit();
        bitmapImage.StreamSource = ms;
        // OnLoad reads all pixels during EndInit, so closing the stream afterwards does not blank
        // the image.
        bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
        bitmapImage.EndInit();

        var imageControl = new Image { Source = bitmapImage, Stretch = Stretch.Fill };
        bitmapImage.StreamSource.Close();

        Content = imageControl;
        // Full opacity marks the button visible for SaveConfigData.
        Opacity = 1;
    }

    public void SetBase64Image(string base64Image)
    {
        if (string.IsNullOrEmpty(base64Image))
        {
            System.Drawing.Bitmap bitmap = Properties.Resources.Invisible;
            var rect = new Int32Rect(0, 0, bitmap.Width, bitmap.Height);
            var imgSrc = Imaging.CreateBitmapSourceFromHBitmap(bitmap.GetHbitmap(), IntPtr.Zero, rect,
                BitmapSizeOptions.FromEmptyOptions());
            var img = new Image { Source = imgSrc };
            Content = img;
            Opacity = 0.25;
        }
        else
        {
            // Invalid base64 makes Convert.FromBase64String throw FormatException.
            var image = Convert.FromBase64String(base64Image);
            SetImage(image);
        }
    }
}
