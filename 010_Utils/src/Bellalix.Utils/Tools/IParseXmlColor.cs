/*
 * Takes a color table as an XML stream in SetUp, maps between hex values and color names, and
 * lists the ColorItem entries.
 */
using System.IO;
using System.Collections.Generic;

namespace Bellalix.Utils.Tools
{
    public interface IParseXmlColor{
        void SetUp(Stream xmlColor);
        string ColorNameFromHex(string hexadecimalColor);
        string ColorHexToName(string colorName);
        List<ColorItem> GetListColors();
    }
}
