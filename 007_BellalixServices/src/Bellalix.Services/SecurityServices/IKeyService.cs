/*
 * Declares key handling: setup, getting and setting a public key, reading an encrypted private
 * key, supplying a decrypted one, and decrypting a file.
 */
namespace Bellalix.Services.SecurityServices
{
    public interface IKeyService
    {
        void Initialize();

        string GetPublicKey();

        void SetPublicKey(string publicKey);

        string GetEncryptedPrivateKey();

        void SetDecryptedPrivateKey(string privateKey);

        byte[] DecryptFile(string inputFilePath, string outputFilePath, string stringKey);
    }
}
