// The library's images, whose art is missing: blank placeholders of the same names.
using System.Drawing;

namespace Dice.DynamicWindow.Properties;

internal static class Resources
{
    /// <summary>Shown in design mode for an image without pixels: a transparent bitmap.</summary>
    internal static Bitmap Invisible => new(16, 16);

    /// <summary>Icon of the dialog's "add resource" button: a blank bitmap.</summary>
    internal static Bitmap add_16 => new(16, 16);
}
