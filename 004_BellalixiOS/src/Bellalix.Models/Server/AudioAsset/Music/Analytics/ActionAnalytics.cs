/*
 * Carries an on flag plus two string identifiers, id and txid.
 */
namespace Bellalix.Models.Server.AudioAsset.Music.Analytics
{
    public class ActionAnalytics
    {
        public bool on { get; set; }
        public string id { get; set; }
        public string txid { get; set; }
    }
}
