/*
 * Declares string encryption and decryption, each with one overload that takes an explicit key and
 * one that does not.
 */
namespace Bellalix.Services.SecurityServices
{
    public interface IEncripterService
    {
        string EncryptString(string stringToEncrypt);

        string EncryptString(string stringToEncrypt, string key);

        string DecryptString(string stringToDescrypt);

        string DecryptString(string stringToDescrypt, string key);
    }
}
