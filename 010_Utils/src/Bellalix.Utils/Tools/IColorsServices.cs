/*
 * Resolves colors of a platform type T by name or hex string, and maps hex to a name.
 */
namespace Bellalix.Utils.Tools
{
    public interface  IColorsServices<T>
    {
        T GetColor(string colorName);
        T FromHexToColor(string hexadecimalColor);
        string ColorNameFromHex(string hexadecimalColor);
    }
}
