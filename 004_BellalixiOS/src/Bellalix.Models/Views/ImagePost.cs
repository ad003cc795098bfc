/*
 * Post holding a list of images, empty by default, alongside the single ImageData it gets from
 * PostBase.
 */
using System.Collections.Generic;

namespace Bellalix.Models.Views
{
    public class ImagePost : PostBase
    {
        public ImagePost()
        {
            Images = new List<ImageData>();
        }

        public IList<ImageData> Images { get; set; }
    }
}
