// Stand-in for the maker's card-layout renderer, which is not rebuilt: it reads which faces a
// layout has (an element Recto or Verso, in any case, anywhere in its XML) and draws each face as
// a blank white card of the size asked for; the layout's content and the values are not drawn.
using System.Drawing;
using System.Xml.Linq;

namespace Dice.AspectCarte;

public class AspectCarte
{
    public Face? Recto { get; private set; }
    public Face? Verso { get; private set; }

    public void Parse(string xml)
    {
        var names = XDocument.Parse(xml).Descendants().Select(e => e.Name.LocalName.ToLowerInvariant()).ToHashSet();
        Recto = names.Contains("recto") ? new Face() : null;
        Verso = names.Contains("verso") ? new Face() : null;
    }

    public class Face
    {
        /// <summary>The face at the size of an ID-1 card (85.60 × 53.98 mm) at that resolution.</summary>
        public System.Drawing.Bitmap Bitmap(float dpiX, float dpiY, Dictionary<string, object> values, bool preview)
        {
            return Bitmap((int)Math.Round(85.60 / 25.4 * dpiX), (int)Math.Round(53.98 / 25.4 * dpiY), dpiX, dpiY, values);
        }

        public System.Drawing.Bitmap Bitmap(int width, int height, float dpiX, float dpiY, Dictionary<string, object> values)
        {
            System.Drawing.Bitmap bitmap = new(width, height);
            bitmap.SetResolution(dpiX, dpiY);
            using Graphics graphics = Graphics.FromImage(bitmap);
            graphics.Clear(Color.White);
            return bitmap;
        }
    }
}
