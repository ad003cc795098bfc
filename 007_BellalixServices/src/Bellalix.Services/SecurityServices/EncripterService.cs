/*
 * Encrypts strings with AES in CBC mode under a key made by hashing a passphrase with SHA-256, so
 * any passphrase length gives a 256-bit key. Each encryption uses a fresh random IV stored in
 * front of the ciphertext, and DecryptString reads it back from there.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace Bellalix.Services.SecurityServices
{
    public class EncripterService : IEncripterService
    {
        private const string DefaultKey = "Bellalix.Services";

        public string EncryptString(string stringToEncrypt)
        {
            return EncryptString(stringToEncrypt, DefaultKey);
        }

        public string EncryptString(string stringToEncrypt, string key)
        {
            using (var aes = CreateAes(key))
            {
                aes.GenerateIV();
                var cipher = aes.EncryptCbc(Encoding.UTF8.GetBytes(stringToEncrypt), aes.IV);
                // The layout is the IV followed by the ciphertext. For example, a 5-byte string
                // pads to 16 cipher bytes, giving 32 bytes in all, or 44 Base64 characters.
                var result = new byte[aes.IV.Length + cipher.Length];
                aes.IV.CopyTo(result, 0);
                cipher.CopyTo(result, aes.IV.Length);
                return Convert.ToBase64String(result);
            }
        }

        public string DecryptString(string stringToDescrypt)
        {
            return DecryptString(stringToDescrypt, DefaultKey);
        }

        public string DecryptString(string stringToDescrypt, string key)
        {
            var data = Convert.FromBase64String(stringToDescrypt);
            using (var aes = CreateAes(key))
            {
                // The first 16 bytes, the AES block size, are the IV; input shorter than that
                // fails in Array.Copy.
                var iv = new byte[16];
                Array.Copy(data, iv, iv.Length);
                var plain = aes.DecryptCbc(new ReadOnlySpan<byte>(data, iv.Length, data.Length - iv.Length), iv);
                return Encoding.UTF8.GetString(plain);
            }
        }

        private static Aes CreateAes(string key)
        {
            var aes = Aes.Create();
            aes.Key = SHA256.HashData(Encoding.UTF8.GetBytes(key));
            return aes;
        }
    }
}
