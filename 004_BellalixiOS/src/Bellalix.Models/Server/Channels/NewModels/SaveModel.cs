/*
 * Carries an int Id and a Url string, with no behaviour of its own.
 */
using Model = Bellalix.Models.Channels;
namespace Bellalix.Models.Server.Channels.NewModels
{
    public class SaveModel
    {
        public int Id { get; set; }
        public string Url { get; set; }
    }
}
