/*
 * Wraps one RadioAsset as a RadioList that contains exactly one Radio. The list and the radio
 * share the same id, name, description and image data.
 */
using System.Collections.Generic;
using Bellalix.Models.Channels;
using Bellalix.Models.Server.AudioAsset;
using Bellalix.Models.Server.AudioAsset.Radio;

namespace Bellalix.Utils.Factories.Music
{
    public class RadiosCreator : IRadiosCreator
    {
        /// <summary>
        /// Both ids are parsed from RadioId, not from Id, so RadioId must be numeric. The two
        /// CreateImages calls produce two separate lists, so editing one does not change the other.
        /// </summary>
        public RadioList Create(AssetBase assetBase)
        {
            var radioAsset = assetBase as RadioAsset;

            var radio = new RadioList
            {
                id = long.Parse(radioAsset.RadioId),
                name = assetBase.Title,
                description = assetBase.Content,
                imagesUrl = CreateImages(radioAsset.Images),
                radios = new List<Radio>
                {
                    new Radio
                    {
                        id = long.Parse(radioAsset.RadioId),
                        description = assetBase.Content,
                        imagesUrl = CreateImages(radioAsset.Images),
                        name = radioAsset.Title
                    }
                }
            };

            return radio;
        }

        /// <summary>
        /// Maps each PostImage to an AudioImageUrl with the Url and with Width as the size, in the
        /// original order.
        /// </summary>
        private IList<AudioImageUrl> CreateImages(IList<PostImage> images)
        {
            IList<AudioImageUrl> urls = new List<AudioImageUrl>();

            foreach (var image in images)
            {
                var imageUrl = new AudioImageUrl
                {
                    imageUrl = image.Url,
                    size = image.Width
                };

                urls.Add(imageUrl);
            }

            return urls;
        }
    }
}
