/*
 * Holds an RSA key pair and uses it to unwrap the AES keys of encrypted files. Initialize creates
 * a 2048-bit pair and must run before GetPublicKey, GetEncryptedPrivateKey and DecryptFile unless
 * a key was imported. The private key travels as Base64 PKCS#8, encrypted by the EncripterService
 * with its default key.
 */
using System;
using System.IO;
using System.Security.Cryptography;

namespace Bellalix.Services.SecurityServices
{
    public class KeyService : IKeyService
    {
        private readonly IEncripterService encripterService;
        private RSA rsa;

        public KeyService(IEncripterService encripterService)
        {
            this.encripterService = encripterService;
        }

        public void Initialize()
        {
            rsa = RSA.Create(2048);
        }

        public string GetPublicKey()
        {
            return Convert.ToBase64String(rsa.ExportSubjectPublicKeyInfo());
        }

        public void SetPublicKey(string publicKey)
        {
            // Reuses the current instance when there is one, so an import replaces the key it
            // held.
            rsa = rsa ?? RSA.Create();
            rsa.ImportSubjectPublicKeyInfo(Convert.FromBase64String(publicKey), out _);
        }

        public string GetEncryptedPrivateKey()
        {
            return encripterService.EncryptString(Convert.ToBase64String(rsa.ExportPkcs8PrivateKey()));
        }

        public void SetDecryptedPrivateKey(string privateKey)
        {
            rsa = rsa ?? RSA.Create();
            rsa.ImportPkcs8PrivateKey(Convert.FromBase64String(encripterService.DecryptString(privateKey)), out _);
        }

        public byte[] DecryptFile(string inputFilePath, string outputFilePath, string stringKey)
        {
            // stringKey is an AES key wrapped with RSA-OAEP-SHA1. The file holds a 16-byte IV
            // followed by CBC ciphertext, and the plaintext is written to disk only when an output
            // path is given.
            var key = rsa.Decrypt(Convert.FromBase64String(stringKey), RSAEncryptionPadding.OaepSHA1);
            var data = File.ReadAllBytes(inputFilePath);
            using (var aes = Aes.Create())
            {
                aes.Key = key;
                var plain = aes.DecryptCbc(new ReadOnlySpan<byte>(data, 16, data.Length - 16), new ReadOnlySpan<byte>(data, 0, 16));
                if (!string.IsNullOrEmpty(outputFilePath))
                {
                    File.WriteAllBytes(outputFilePath, plain);
                }

                return plain;
            }
        }
    }
}
