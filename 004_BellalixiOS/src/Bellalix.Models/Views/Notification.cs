/*
 * Notification with a type, text and a link URL with its label; the constructor sets nothing.
 */
namespace Bellalix.Models.Views
{
    public class Notification
    {

        public Notification()
        {
            
        }

        public NotificationType Type { get; set; }

        public string Text { get; set; }

        public string Url { get; set; }

        public string UrlText { get; set; }
    }
}
