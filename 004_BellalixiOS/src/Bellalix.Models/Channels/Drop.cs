/*
 * Plain data holder for a drop: id, text, image address, color string and creation time, with no
 * logic.
 */
using System;

namespace Bellalix.Models.Channels
{
    public class Drop
    {
        public string Id { get; set; }

        public string Text { get; set; }

        public string ImageUrl { get; set; }

        public string Color { get; set; }

        public DateTime Created { get; set; }
    }
}
