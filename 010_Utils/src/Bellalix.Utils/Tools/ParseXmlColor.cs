/*
 * Holds a color table read from an XML stream and converts between hex values and color names.
 * This serves the channel factory, and the Ninject registration makes it a singleton, so one SetUp
 * loads the table for every kernel consumer. Name lookups fall back to the first entry when
 * nothing matches.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;

namespace Bellalix.Utils.Tools
{
    public class ParseXmlColor : IParseXmlColor
    {
        private Stream fileXml;
        private List<ColorItem> listColors;

        /// <summary>
        /// Returns "no_color" before SetUp and the first name for a blank input. Otherwise it
        /// matches the upper-cased input against the stored upper-case hex, falling back to the
        /// first name on a miss.
        /// </summary>
        public string ColorNameFromHex(string hexadecimalColor)
        {
            if (listColors == null)
            {
                return "no_color";
            }

            if (string.IsNullOrWhiteSpace(hexadecimalColor))
            {
                return listColors.First().name;
            }

            var index = listColors.FindIndex(x => x.colorhex == hexadecimalColor.ToUpper());
            if (index >= 0)
            {
                return listColors[index].name;
            }

            return listColors[0].name;
        }

        /// <summary>
        /// Returns an empty list before SetUp, so callers never receive null.
        /// </summary>
        public List<ColorItem> GetListColors()
        {
            return listColors ?? new List<ColorItem>();
        }

        /// <summary>
        /// Despite the name, this maps a color name to its hex. It needs SetUp to have loaded at
        /// least one entry, because an unknown name returns the first entry's hex.
        /// </summary>
        public string ColorHexToName(string nameColor)
        {
            var num = listColors.FindIndex(x => x.name == nameColor);
            if (num >= 0)
            {
                return listColors[num].colorhex;
            }

            return listColors[0].colorhex;
        }

        /// <summary>
        /// Replaces the whole table, so calling it again discards the previous colors.
        /// </summary>
        public void SetUp(Stream file)
        {
            fileXml = file;
            ParseXml(fileXml);
        }

        /// <summary>
        /// Each color element adds one item: its name attribute, plus the trimmed, upper-cased
        /// value of the node right after the start tag. Elements missing a name are still added
        /// with a null name.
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
