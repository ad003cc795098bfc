namespace Bellalix.Models.Views
{
    public class ArDrop
    {
        /// <summary>
        /// Unique Identyfyer of a drop.
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// Type comes from the Channels namespace, not from Views.
        /// </summary>
        public Channels.DropType Type { get; set; }
    }
}
