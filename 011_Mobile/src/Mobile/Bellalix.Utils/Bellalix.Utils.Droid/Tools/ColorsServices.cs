/*
 * Converts between color names and hex strings using the list supplied by IParseXmlColor, and
 * turns hex into Android Color values.
 */
using Android.Graphics;
using Bellalix.Utils.Tools;

namespace Bellalix.Utils.Droid.Tools
{
    public class ColorsServices : IColorsServices<Color>
    {
        IParseXmlColor parseXmlColor;
        public ColorsServices(IParseXmlColor parseXmlColor)
        {
            this.parseXmlColor = parseXmlColor;
        }
        public Color FromHexToColor(string hexadecimalColor)
        {
            return Color.ParseColor(hexadecimalColor);
        }

        public Color GetColor(string colorName)
        {
            // An unknown name falls back to the first list entry instead of failing, so on an
            // empty list the fallback index throws.
            int index = parseXmlColor.GetListColors().FindIndex(x => x.name == colorName);
            if (index >= 0)
            {
                return FromHexToColor(parseXmlColor.GetListColors()[index].colorhex);
            }
            else
            {
                return FromHexToColor(parseXmlColor.GetListColors()[0].colorhex);
            }
        }

        public string ColorNameFromHex(string hexadecimalColor)
        {
            // The input is upper-cased before comparison, so it matches only entries stored in
            // upper case: "#ff0000" finds "#FF0000".
            int index = parseXmlColor.GetListColors().FindIndex(x => x.colorhex == hexadecimalColor.ToUpper());
            if (index >= 0)
            {
                return parseXmlColor.GetListColors()[index].name;
            }
            else
            {
                return parseXmlColor.GetListColors()[0].name;
            }
        }
    }
}
