/*
 * Checks that keys exported by one KeyService let a second KeyService decrypt a file after a
 * restart. The first instance is initialized and gives up its public key and its stored private
 * key. The test RSA-encrypts a fresh AES key to that public key and writes an AES-encrypted file.
 * A new instance then gets only the saved keys and must decrypt the file.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Bellalix.Services.SecurityServices;
using Xunit;

namespace SelvaVik.Tests.Services
{
    public class KeyServiceTests
    {
        [Fact]
        public void OfflineFileDecryptsWithTheKeysKeptAcrossARestart()
        {
            var first = new KeyService(new EncripterService());
            first.Initialize();
            var publicKey = first.GetPublicKey();
            var storedPrivateKey = first.GetEncryptedPrivateKey();

            var server = RSA.Create();
            server.ImportSubjectPublicKeyInfo(Convert.FromBase64String(publicKey), out _);
            var aes = Aes.Create();
            // The session key is OAEP-SHA1 wrapped and base64 encoded, and DecryptFile must unwrap
            // it in that same form.
            var sessionKey = Convert.ToBase64String(server.Encrypt(aes.Key, RSAEncryptionPadding.OaepSHA1));
            var file = Path.GetTempFileName();
            using (var output = File.OpenWrite(file))
            {
                // The file holds the IV in its first bytes and the CBC ciphertext right after it.
                output.Write(aes.IV);
                output.Write(aes.EncryptCbc(Encoding.UTF8.GetBytes("track bytes"), aes.IV));
            }

            var restarted = new KeyService(new EncripterService());
            restarted.SetPublicKey(publicKey);
            // This is given the value from GetEncryptedPrivateKey, so the restarted instance works
            // from the stored form of the key alone.
            restarted.SetDecryptedPrivateKey(storedPrivateKey);

            Assert.Equal("track bytes", Encoding.UTF8.GetString(restarted.DecryptFile(file, null, sessionKey)));
            File.Delete(file);
        }
    }
}
