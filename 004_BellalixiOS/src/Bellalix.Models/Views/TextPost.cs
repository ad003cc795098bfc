/*
 * Post with no fields beyond PostBase; its text lives in TextData.
 */
namespace Bellalix.Models.Views
{
    public class TextPost : PostBase
    {
    }
}
