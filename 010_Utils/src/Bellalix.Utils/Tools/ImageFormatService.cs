/*
 * Extension methods that pick one image URL for a requested resolution. For a string, the name is
 * a format template and the resolution's label is put into its {0} placeholder. For a list of
 * AudioImageUrl or ImageData, the resolution picks an index and falls back to the first entry when
 * the list is too short. Empty input gives an empty string when App.isApple is true and null
 * otherwise.
 */
using System.Collections.Generic;
using System.Linq;
using Bellalix.Models;
using Bellalix.Models.Server.AudioAsset;
using Bellalix.Models.Views;

namespace Bellalix.Utils.Tools
{
    public static class ImageFormatService
    {

        /// <summary>
        /// Example: "img_{0}.jpg" with Thumbnail gives "img_Thumbnail.jpg", and with
        /// AvatarIndividual gives "img_.jpg". A resolution outside these cases returns the name
        /// unchanged, and a name without {0} comes back as is. A placeholder such as {1} makes
        /// string.Format throw FormatException, because only one argument is passed.
        /// </summary>
        public static string ToSpecificFormat(this string imageName, ResolutionType resolution)
        {

            // Null, empty or whitespace names stop here, so string.Format never receives null.
            if (string.IsNullOrWhiteSpace(imageName)){
                return (App.isApple) ? string.Empty : null; 
            }

            switch (resolution)
            {
                case ResolutionType.Avatar:
                    return string.Format(imageName, "Avatar");

                case ResolutionType.Fullscreen:
                    return string.Format(imageName, "Fullscreen");

                case ResolutionType.Thumbnail:
                    return string.Format(imageName, "Thumbnail");

                case ResolutionType.Drop:
                    return string.Format(imageName, "Drop");

                case ResolutionType.AvatarIndividual:
                    return string.Format(imageName, string.Empty);
            }

            return imageName;
        }

        /// <summary>
        /// Index map: AvatarHome 0, Fullscreen 1, Thumbnail 2, Drop 3, each falling back to index 0
        /// when that entry does not exist. A two-item list gives item 1 for Fullscreen but item 0
        /// for Thumbnail. Other resolutions give an empty string, and a null list throws from Any
        /// instead of reaching the empty branch.
        /// </summary>
        public static string ToSpecificFormat(this IList<AudioImageUrl> imagesUrl , ResolutionMusicType resolution)
        {
            if (!imagesUrl.Any()){
                return (App.isApple) ? string.Empty : null; 
            }
            switch (resolution)
            {
                case ResolutionMusicType.AvatarHome:
                    return imagesUrl[0].imageUrl;

                case ResolutionMusicType.Fullscreen:
                    return (imagesUrl.Count > 1) ? imagesUrl[1].imageUrl : imagesUrl[0].imageUrl;

                case ResolutionMusicType.Thumbnail:
                    return (imagesUrl.Count > 2) ? imagesUrl[2].imageUrl : imagesUrl[0].imageUrl;

                case ResolutionMusicType.Drop:
                    return (imagesUrl.Count > 3) ? imagesUrl[3].imageUrl : imagesUrl[0].imageUrl;
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Uses the same index map as the AudioImageUrl overload but reads Url, and it does not
        /// return the chosen Url as it is.
        /// </summary>
        public static string ToSpecificFormat(this IList<ImageData> imagesUrl , ResolutionMusicType resolution)
        {
            string result = string.Empty;
            if (!imagesUrl.Any())
            {
                return (App.isApple) ? string.Empty : null; 
            }

            switch (resolution)
            {
                    case ResolutionMusicType.AvatarHome:
                    result = imagesUrl[0].Url;
                    break;

                    case ResolutionMusicType.Fullscreen:
                    if (imagesUrl.Count > 1) {
                         result = imagesUrl[1].Url;
                    }
                    else{
                        result = imagesUrl[0].Url;
                    }
                    break;

                    case ResolutionMusicType.Thumbnail:
                    if (imagesUrl.Count > 2)
                    {
                        result = imagesUrl[2].Url;
                    }
                    else{
                        result = imagesUrl[0].Url;
                    }
                    break;

                    case ResolutionMusicType.Drop:
                    if (imagesUrl.Count > 3){
                        result = imagesUrl[3].Url;
                    }
                    else{
                        result = imagesUrl[0].Url;
                    }
                    break;
            }

            // An unmatched resolution leaves result empty, and the chosen Url may be blank; both
            // return string.Empty, even on platforms where an empty list returns null.
            if (string.IsNullOrWhiteSpace(result)){
                return string.Empty;
            }

            return result;
        }
    }
}
