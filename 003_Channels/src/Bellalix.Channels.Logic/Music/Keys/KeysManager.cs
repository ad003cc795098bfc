/*
 * Restores a key pair from persistent settings or creates a new one. The pair is kept in these
 * properties, in the settings store and in the injected key service.
 */
using Bellalix.Channels.Logic.Helpers;
using Bellalix.Services.SecurityServices;

namespace Bellalix.Channels.Logic.Music.Keys
{
    public class KeysManager : IKeysManager
    {
        public const string PublicKeyConstant = "public_key";
        public const string PrivateKeyConstant = "private_key";

        private readonly IKeyService keyService;

        public KeysManager(IKeyService keyService)
        {
            this.keyService = keyService;
        }

        public string PublicKey { get; private set; }
        public string PrivateKey { get; private set; }

        /// <summary>
        /// There are three paths. If both keys are already in memory, they are written to settings
        /// and the method returns true without touching the key service. Otherwise the stored pair
        /// is loaded. If either stored key is blank, a new pair is generated, saved and false is
        /// returned. If both are present, they are pushed into the key service and true is
        /// returned.
        /// </summary>
        public bool SetUpKeys()
        {
            if (!string.IsNullOrWhiteSpace(PublicKey) && !string.IsNullOrWhiteSpace(PrivateKey))
            {
                Settings.AppSettings.AddOrUpdateValue(PublicKeyConstant, PublicKey);
                Settings.AppSettings.AddOrUpdateValue(PrivateKeyConstant, PrivateKey);
                return true;
            }
            PublicKey = Settings.AppSettings.GetValueOrDefault(PublicKeyConstant, string.Empty);
            PrivateKey = Settings.AppSettings.GetValueOrDefault(PrivateKeyConstant, string.Empty);

            // One blank key is enough to discard both and generate a new pair. A false result
            // therefore means the keys were created now rather than restored.
            if (string.IsNullOrWhiteSpace(PublicKey) || string.IsNullOrWhiteSpace(PrivateKey))
            {
                keyService.Initialize();
                PublicKey = keyService.GetPublicKey();
                PrivateKey = keyService.GetEncryptedPrivateKey();

                Settings.AppSettings.AddOrUpdateValue(PublicKeyConstant, PublicKey);
                Settings.AppSettings.AddOrUpdateValue(PrivateKeyConstant, PrivateKey);

                return false;
            } else
            {
                keyService.SetPublicKey(PublicKey);
                keyService.SetDecryptedPrivateKey(PrivateKey);
                return true;
            }
        }
    }
}
