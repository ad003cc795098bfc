/*
 * Contract exposing a public and private key pair, with SetUpKeys reporting success as a bool.
 */
namespace Bellalix.Channels.Logic.Music.Keys
{
    public interface IKeysManager
    {
        string PublicKey { get; }

        string PrivateKey { get; }

        bool SetUpKeys();
    }
}
