/*
 * View image entry with type, URL, size and shape; unlike PostImage, Shape here is not derived
 * from Width and Height.
 */
using System;

using Bellalix.Models.Channels;

namespace Bellalix.Models.Views
{
    public class ImageData
    {
        public ImageData()
        {
            Url = string.Empty;
        }

        public ImageType Type { get; set; }

        public string Url { get; set; }

        public int Width { get; set; }

        public int Height { get; set; }

        public ImageShape Shape { get; set; }
    }
}
