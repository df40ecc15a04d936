/*
 * A WPF Image whose picture, position and size come from an XML element in the aspect data. That
 * element is either the image's own or a shared resource element named by its Resource attribute.
 * Load creates the control, places it in the container's panel and reads its config. In design
 * mode, a click opens the configuration dialog; ShowConfig then writes the result back with
 * SaveConfigData and reloads it. The picture is stored as base64 text inside the element, and the
 * SetImage overloads decode it either into a static BitmapImage or into an animated source through
 * AnimatedImage.Wpf's ImageBehavior.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Xml.Linq;
using System.Globalization;
using AnimatedImage.Wpf;
using Dice.DynamicWindow.Data;
using MediaImage = System.Windows.Controls.Image;

namespace Dice.DynamicWindow.Controls
{
    public class DynamicImage : MediaImage, IConfigControl
    {
        /// <summary>
        /// With no container, LoadConfigData returns at once, and SaveConfigData writes nothing.
        /// </summary>
        public DynamicImage()
        {
        }

        public DynamicImage(IConfigContainer configContainer)
        {
            ConfigContainer = configContainer;
            // Checked once at construction, so the click-to-configure handler exists only for
            // images created in design mode.
            if (DynamicWindow.IsModeDesign)
            {
                MouseDown += DynamicImage_MouseDown;
            }
        }

        private void DynamicImage_MouseDown(object sender, MouseButtonEventArgs e)
        {
            ShowConfig();
        }

        public bool Animated { get; set; }
        public bool IsBackground { get; set; } = false;
        public bool Mandatory { get; private set; } = false;
        /// <summary>
        /// Encoded picture last loaded or chosen; SaveConfigData writes it as the element's text.
        /// </summary>
        string imageBase64 = string.Empty;

        /// <summary>
        /// A missing "background" attribute parses as false, while an unparsable value throws
        /// FormatException, which DynamicGrid.LoadConfigData catches and logs. Name is set before
        /// LoadConfigData because the config lookup is keyed by it.
        /// </summary>
        public static DynamicImage Load(XElement item, IConfigContainer configContainer)
        {
            var result = new DynamicImage(configContainer)
            {
                Name = item.Attribute("Name")?.Value,
                IsBackground = bool.Parse(item.Attribute("background")?.Value ?? $"{false}")
            };
            if (result.IsBackground)
            {
                // Index 0 makes a background the first child, so later siblings in the same cell
                // draw over it.
                configContainer.GetControlContainer()?.Children.Insert(0, result);
            }
            else
            {
                configContainer.GetControlContainer()?.Children.Add(result);
            }
            result.LoadConfigData();
            return result;
        }

        /// <summary>
        /// Runs only in design mode with aspect data, and rebuilds the stored element from the
        /// control's current state. Optional attributes are passed as null, which XElement.Add
        /// ignores. Numbers use invariant culture, so a left margin of 12.5 is written as "12.5" on
        /// any system locale.
        /// </summary>
        private void SaveConfigData()
        {
            if (DynamicWindow.IsModeDesign)
            {
                if (ConfigContainer?.Aspect != null)
                {
                    var config = DynamicAspectData.GetImageConfig(ConfigContainer, Name);
                    config?.RemoveAll();
                    if (string.IsNullOrEmpty(ResourceName))
                    {
                        // An opacity other than 1 is stored as Visible=false, and in that case the
                        // picture text is left out. The 0.25 opacity of the placeholder therefore
                        // saves as a hidden image.
                        config?.Add(
                            new XAttribute("Name", Name),
                            Mandatory ? new XAttribute("Mandatory", Mandatory) : null,
                            Opacity != 1 ? new XAttribute("Visible", false) : null,
                            new XAttribute("Left", Margin.Left.ToString(CultureInfo.InvariantCulture)),
                            new XAttribute("Top", Margin.Top.ToString(CultureInfo.InvariantCulture)),
                            new XAttribute("Width", Width.ToString(CultureInfo.InvariantCulture)),
                            new XAttribute("Height", Height.ToString(CultureInfo.InvariantCulture)),
                            Animated ? new XAttribute("Animated", Animated) : null,
                            IsBackground ? new XAttribute("background", IsBackground) : null,
                            (Opacity == 1 && !string.IsNullOrEmpty(imageBase64)) ? new XText(imageBase64) : null
                            );
                    }
                    else
                    {
                        // For a resource, the image's own element keeps only its name, its flags
                        // and the Resource reference. Geometry and picture data go to the shared
                        // resource element, which is created under a "resources" root element when
                        // missing.
                        config?.Add(
                            new XAttribute("Name", Name),
                            Mandatory ? new XAttribute("Mandatory", Mandatory) : null,
                            Opacity != 1 ? new XAttribute("Visible", false) : null,
                            new XAttribute("Resource", ResourceName)
                            );

                        var resourceConfig = ConfigContainer.Aspect.GetResourceImageConfig(ResourceName);
                        if (resourceConfig == null)
                        {
                            if (ConfigContainer.Aspect.Xml?.Root?.Element("resources") == null)
                            {
                                ConfigContainer.Aspect.Xml?.Root?.Add(new XElement("resources"));
                            }
                            resourceConfig = new XElement("image");
                            ConfigContainer.Aspect.Xml?.Root?.Element("resources")?.Add(resourceConfig);
                        }
                        resourceConfig.RemoveAll();
                        resourceConfig?.Add(
                            new XAttribute("Name", ResourceName),
                            new XAttribute("Left", Margin.Left.ToString(CultureInfo.InvariantCulture)),
                            new XAttribute("Top", Margin.Top.ToString(CultureInfo.InvariantCulture)),
                            new XAttribute("Width", Width.ToString(CultureInfo.InvariantCulture)),
                            new XAttribute("Height", Height.ToString(CultureInfo.InvariantCulture)),
                            Animated ? new XAttribute("Animated", Animated) : null,
                            IsBackground ? new XAttribute("background", IsBackground) : null,
                            (new XText(imageBase64))
                            );
                    }
                }
            }
            // Called even outside design mode, where nothing was saved.
            ConfigContainer?.ContentModified(this);
        }

        public IConfigContainer ConfigContainer { get; private set; }

        /// <summary>
        /// Visible defaults to true and Mandatory to false. Visibility must be set before the inner
        /// overload runs, because that overload decodes the picture only when the control is
        /// visible or in design mode.
        /// </summary>
        public void LoadConfigData()
        {
            if (ConfigContainer == null) { return; }
            var item = DynamicAspectData.GetImageConfig(ConfigContainer, Name);
            if (item != null)
            {
                var visible = bool.Parse(item.Attribute("Visible")?.Value ?? $"{true}");
                Mandatory = bool.Parse(item.Attribute("Mandatory")?.Value ?? $"{false}");

                var resAtt = item.Attribute("Resource");
                if (resAtt != null)
                {
                    ResourceName = resAtt.Value;
                    // From here on the resource element replaces the image's own one. If the
                    // resource is missing, the image's own element is kept, and a save adds the
                    // resource.
                    item = ConfigContainer?.Aspect?.GetResourceImageConfig(ResourceName) ?? item;
                }

                // Hidden images stay visible in design mode so they can be selected.
                Visibility = visible || DynamicWindow.IsModeDesign ? Visibility.Visible : Visibility.Collapsed;

                LoadConfigData(item);
            }
        }

        public string ResourceName { get; set; }

        /// <summary>
        /// imageBase64 is refreshed from the stored element so the dialog starts from the saved
        /// picture. The control is made visible for the dialog and its earlier visibility is
        /// restored afterwards. LoadConfigData re-applies the stored config whether or not the
        /// dialog was accepted.
        /// </summary>
        public void ShowConfig()
        {
            if (DynamicWindow.IsModeDesign)
            {
                if (ConfigContainer?.Aspect != null)
                {
                    XElement config;
                    if (string.IsNullOrEmpty(ResourceName))
                    {
                        config = DynamicAspectData.GetImageConfig(ConfigContainer, Name);
                    }
                    else
                    {
                        config = ConfigContainer.Aspect.GetResourceImageConfig(ResourceName);
                    }

                    imageBase64 = config?.Value ?? string.Empty;
                    var oldVisibility = this.Visibility == Visibility.Visible;
                    Visibility = Visibility.Visible;
                    var configImage = new Config.FormConfigImage(this);
                    if (configImage.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    {
                        ResourceName = configImage.ResourceName;
                        SaveConfigData();
                    }
                    LoadConfigData();
                    Visibility = (oldVisibility ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed);
                }
            }
        }

        public void DesignSelect() { }

        public void DesignUnselect() { }

        /// <summary>
        /// Animated is reset to false before reading, so a missing or unparsable value means a
        /// static image.
        /// </summary>
        internal void LoadConfigData(XElement config)
        {
            if (Visibility == Visibility.Visible || DynamicWindow.IsModeDesign)
            {
                Animated = false;
                if (config.Attribute("Animated") != null)
                {
                    if (bool.TryParse(config.Attribute("Animated").Value, out bool animated))
                    {
                        Animated = animated;
                    }
                }
                // The picture is decoded only when the control is visible and the element holds
                // text. Otherwise, design mode shows a placeholder.
                if (Visibility == Visibility.Visible && !string.IsNullOrEmpty(config.Value))
                {
                    SetBase64Image(config.Value);
                    if (!Animated)
                    {
                        Width = Source.Width;
                        Height = Source.Height;
                    }
                    else
                    {
                        // An animated image is sized from the pixel dimensions of its animated
                        // source, since Source is not set on that path.
                        if (ImageBehavior.GetAnimatedSource(this) is BitmapSource bmpsrc)
                        {
                            Width = bmpsrc.PixelWidth;
                            Height = bmpsrc.PixelHeight;
                        }
                    }
                }
                else if (DynamicWindow.IsModeDesign)
                {
                    // Placeholder at 0.25 opacity; SaveConfigData later reads that opacity as
                    // Visible=false.
                    var bitmap = Properties.Resources.Invisible;
                    System.Windows.Int32Rect rect = new System.Windows.Int32Rect(0, 0, bitmap.Width, bitmap.Height);

                    Source = System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(bitmap.GetHbitmap(),
                            IntPtr.Zero,
                         rect,
                         System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions());
                    Opacity = 0.25;
                }
                imageBase64 = config.Value;
            }
            // Layout is applied even to hidden images. Left and Top default to 0, and Width and
            // Height default to 100, all parsed with invariant culture. Stretch.Fill scales the
            // picture to that box.
            HorizontalAlignment = HorizontalAlignment.Left;
            VerticalAlignment = VerticalAlignment.Top;
            var x = double.Parse(config.Attribute("Left")?.Value ?? "0", CultureInfo.InvariantCulture);
            var y = double.Parse(config.Attribute("Top")?.Value ?? "0", CultureInfo.InvariantCulture);
            Margin = new System.Windows.Thickness(x, y, 0, 0);
            Width = double.Parse(config?.Attribute("Width")?.Value ?? "100", CultureInfo.InvariantCulture);
            Height = double.Parse(config?.Attribute("Height")?.Value ?? "100", CultureInfo.InvariantCulture);
            Stretch = System.Windows.Media.Stretch.Fill;
        }

        /// <summary>
        /// Re-encodes the file as GIF when Animated, otherwise as PNG, and keeps the base64 text
        /// for saving. An empty or missing path clears the data and shows the placeholder.
        /// </summary>
        public void SetImage(string filename)
        {
            if (!string.IsNullOrEmpty(filename) && File.Exists(filename))
            {
                using var image = Bitmap.FromFile(filename);
                var ms = new MemoryStream();
                if (Animated)
                {
                    image.Save(ms, ImageFormat.Gif);
                }
                else
                {
                    image.Save(ms, ImageFormat.Png);
                }
                imageBase64 = Convert.ToBase64String(ms.ToArray());
                SetBase64Image(imageBase64);
            }
            else
            {
                imageBase64 = string.Empty;
                var bitmap = Properties.Resources.Invisible;
                System.Windows.Int32Rect rect = new System.Windows.Int32Rect(0, 0, bitmap.Width, bitmap.Height);

                Source = System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(bitmap.GetHbitmap(),
                        IntPtr.Zero,
                     rect,
                     System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions());
                Opacity = 0.25;
            }
        }

        /// <summary>
        /// Non-animated bytes are decoded with System.Drawing and re-encoded as PNG. OnLoad caching
        /// makes EndInit read the whole stream at once. Animated bytes go unchanged to
        /// ImageBehavior and repeat forever. A null array throws.
        /// </summary>
        public void SetImage(byte[] image)
        {
            MemoryStream ms = new MemoryStream();
            ms.Write(image, 0, image.Length);
            ms.Position = 0;
            if (!Animated)
            {
                using var bitmap = System.Drawing.Image.FromStream(ms);
                ms = new MemoryStream();
                bitmap.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
                ms.Position = 0;
                var bitmapImage = new BitmapImage();
                bitmapImage.BeginInit();
                bitmapImage.StreamSource = ms;
                bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
                bitmapImage.EndInit();
                this.Source = bitmapImage;
            }
            else
            {
                ms.Position = 0;
                var bitmapImage = new BitmapImage();
                bitmapImage.BeginInit();
                bitmapImage.StreamSource = ms;
                bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
                bitmapImage.EndInit();
                ImageBehavior.SetAnimatedSource(this, bitmapImage);
                ImageBehavior.SetRepeatBehavior(this, RepeatBehavior.Forever);
            }
        }

        /// <summary>
        /// Same two paths as the byte overload, but the Bitmap is encoded directly: as GIF when
        /// Animated, otherwise as PNG.
        /// </summary>
        public void SetImage(Bitmap image)
        {
            MemoryStream ms = new MemoryStream();
            if (!Animated)
            {
                image.Save(ms, ImageFormat.Png);
                ms.Position = 0;
                var bitmapImage = new BitmapImage();
                bitmapImage.BeginInit();
                bitmapImage.StreamSource = ms;
                bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
                bitmapImage.EndInit();
                Source = bitmapImage;
            }
            else
            {
                image.Save(ms, ImageFormat.Gif);
                ms.Position = 0;
                var bitmapImage = new BitmapImage();
                bitmapImage.BeginInit();
                bitmapImage.StreamSource = ms;
                bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
                bitmapImage.EndInit();
                ImageBehavior.SetAnimatedSource(this, bitmapImage);
                ImageBehavior.SetRepeatBehavior(this, RepeatBehavior.Forever);
            }
        }

        /// <summary>
        /// The animated source is replaced with an empty BitmapImage before the static Source is
        /// assigned.
        /// </summary>
        public void SetImage(ImageSource image)
        {
            ImageBehavior.SetAnimatedSource(this, new BitmapImage());
            Source = image;
        }

        /// <summary>
        /// Text that is not valid base64 throws FormatException from Convert.FromBase64String.
        /// </summary>
        public void SetBase64Image(string base64Image)
        {
            SetImage(Convert.FromBase64String(base64Image));
        }
    }
}
