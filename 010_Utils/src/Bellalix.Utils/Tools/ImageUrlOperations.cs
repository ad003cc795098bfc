/*
 * Extension methods that choose an image URL for requested pixel dimensions. For audio images, a
 * size-aware URL template is filled in with the dimensions. For channel images, the dimensions
 * pick a size token substituted into the first URL.
 */
using System.Collections.Generic;
using System.Linq;
using Bellalix.Models.Server.AudioAsset;
using Bellalix.Models.Server.Channels;

namespace Bellalix.Utils.Tools
{
    public static class ImageUrlOperations
    {
        /// <summary>
        /// A missing dimension counts as 0, and the larger of the two becomes the limit. The scan
        /// stops at the first image whose size is null or at least the limit, ending on the last
        /// image otherwise. The chosen URL is then formatted with width and height as arguments 0
        /// and 1. Example: sizes 100, 300 and 600 with a 250x200 request give a limit of 250, which
        /// selects the second image. An empty list returns an empty string.
        /// </summary>
        public static string SetSize(this IList<AudioImageUrl> imagesUrl, int? width, int? height)
        {
            var imageUrlReturn = string.Empty;

            if (imagesUrl.Any())
            {
                if (!width.HasValue)
                {
                    width = 0;
                }

                if (!height.HasValue)
                {
                    height = 0;
                }

                int limitImageSize = 0;

                if (width > height && width.HasValue && height.HasValue)
                {
                    limitImageSize = width.Value;
                }
                else
                {
                    limitImageSize = height.Value;
                }

                int i;
                // The bound stops one short of the end, so if nothing matches, i is left at the
                // last index.
                for (i = 0; i < imagesUrl.Count - 1; i++)
                {
                    if (imagesUrl[i].size != null && imagesUrl[i].size < limitImageSize)
                    {
                        continue;
                    }
                    break;
                }

                if (imagesUrl[i].imageUrl != null)
                {
                    imageUrlReturn = string.Format(imagesUrl[i].imageUrl, width, height);
                }
            }

            return imageUrlReturn;
        }

        /// <summary>
        /// Lifted comparisons on null values are false, so a request with both dimensions null
        /// returns an empty string. Each pass overwrites the result, so only the last pass counts,
        /// and it applies a token to the first URL. Example: 300x200 gives "400", and 1000x50 gives
        /// "100", because either dimension at or under 100 wins. Only when both exceed 800 does it
        /// return the last entry's URL unchanged.
        /// </summary>
        public static string SetSize(this IList<ChannelImageUrl> imagesUrl, int? width, int? height)
        {
            var imageUrlReturn = string.Empty;

            if (imagesUrl.Any())
            {
                for (int urlCount = 0; urlCount < imagesUrl.Count; urlCount++)
                {
                    if (width <= 100 || height <= 100)
                    {
                        imageUrlReturn = imagesUrl[0].Url.Replace("original", "100");
                        continue;
                    }

                    if ((width > 100 || height > 100) && (width <= 400 || height <= 400))
                    {
                        imageUrlReturn = imagesUrl[0].Url.Replace("original", "400");
                        continue;
                    }

                    if ((width > 400 || height > 400) && (width <= 800 || height <= 800))
                    {
                        imageUrlReturn = imagesUrl[0].Url.Replace("original", "400");
                        continue;
                    }

                    if (width > 800 || height > 800)
                    {
                        imageUrlReturn = imagesUrl[urlCount].Url;
                    }
                }
            }

            return imageUrlReturn;
        }
    }
}
