/*
 * Multinetwork asset typed as Radios, carrying a string radio id.
 */
namespace Bellalix.Models.Channels
{
    public class RadioAsset : MultinetworkAsset
    {
        public RadioAsset()
        {
            Type = AssetType.Radios;
        }

        public string RadioId { get; set; }
    }
}
