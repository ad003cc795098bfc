/*
 * Loads a color table from an XML stream and looks colors up in both directions. Lookups by hex
 * return a name, and lookups by name return a platform color of type T, built by the subclass's
 * FromHexToColor. SetUp has to run before any lookup, and the table needs at least one entry,
 * because every miss falls back to the first color.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace Bellalix.Utils.Tools
{
    /// <summary>
    /// One entry from the color table. The hex is stored trimmed and upper-cased.
    /// </summary>
    public class ColorItem
    {
        public string name;
        public string colorhex;
    }

    public abstract class ColorServiceBase<T> : IColorsServices<T>
    {
        private Stream fileXml;
        private List<ColorItem> listColors;

        public abstract T FromHexToColor(string hexadecimalColor);

        /// <summary>
        /// The input is upper-cased before comparing, so matching is case-insensitive against the
        /// stored hex. A miss returns the first color's name. A null argument throws.
        /// </summary>
        public string ColorNameFromHex(string hexadecimalColor)
        {
            var num = listColors.FindIndex(x => x.colorhex == hexadecimalColor.ToUpper());
            if (num >= 0)
            {
                return listColors[num].name;
            }

            return listColors[0].name;
        }

        /// <summary>
        /// Names are compared exactly and case-sensitively. An unknown name converts the first
        /// entry's hex instead.
        /// </summary>
        public T GetColor(string nameColor)
        {
            var num = listColors.FindIndex(x => x.name == nameColor);
            if (num >= 0)
            {
                return FromHexToColor(listColors[num].colorhex);
            }

            return FromHexToColor(listColors[0].colorhex);
        }

        /// <summary>
        /// Replaces any previously loaded table.
        /// </summary>
        public void SetUp(Stream file)
        {
            fileXml = file;
            ParseXml(fileXml);
        }

        /// <summary>
        /// For each color start element, the name attribute is read, then the next node, usually
        /// the text, gives the hex. Example: a color element whose text is " #ff0000 " stores
        /// "#FF0000". An element with no name attribute is still added, with a null name.
        /// </summary>
        private void ParseXml(Stream fileColors)
        {
            listColors = new List<ColorItem>();
            using (var reader = XmlReader.Create(fileColors))
            {
                while (reader.Read())
                {
                    if (reader.IsStartElement())
                    {
                        switch (reader.Name)
                        {
                            case "resources":
                                break;
                            case "color":
                                var colorItem = new ColorItem();
                                var nameAttr = reader["name"];
                                if (nameAttr != null)
                                {
                                    colorItem.name = nameAttr;
                                }
                                if (reader.Read())
                                {
                                    colorItem.colorhex = reader.Value.Trim().ToUpper();
                                }
                                listColors.Add(colorItem);
                                break;
                        }
                    }
                }
            }
        }
    }
}
