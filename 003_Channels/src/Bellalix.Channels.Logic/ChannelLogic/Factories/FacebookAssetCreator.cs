/*
 * Turns Facebook page data into FacebookAsset objects appended to the caller's list. Create takes
 * an untyped object and does nothing unless it is a sequence of FacebookPage. Pages without posts
 * are skipped, and each post becomes one asset through CreateAsset. CreateAsset copies page and
 * post fields, gathers images from the attachments (falling back to the full picture), and marks
 * the asset as video or image media.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Bellalix.Models.Channels;
using Bellalix.Models.Server.SocialMedia.Facebook;

namespace Bellalix.Channels.Logic.ChannelLogic.Factories
{
    public class FacebookAssetCreator : IAssetsCreator
    {
        public void Create(IList<AssetBase> assets, object elements)
        {
            var facebookPages = elements as IEnumerable<FacebookPage>;

            if (facebookPages == null)
            {
                return;
            }

            foreach (var facebookPage in facebookPages)
            {
                if (facebookPage.Posts?.Data == null)
                {
                    continue;
                }

                foreach (var post in facebookPage.Posts.Data)
                {
                    assets.Add(this.CreateAsset(facebookPage, post));
                }
            }
        }

        private FacebookAsset CreateAsset(FacebookPage facebookPage, Post post)
        {
            var pictureUrl = facebookPage.Picture?.Data?.Url;
            DateTime created;
            // A failed parse leaves created at DateTime.MinValue, so such posts sort first in the
            // combined feed; the styles read a time with no offset as UTC and convert any offset
            // to UTC.
            DateTime.TryParse(post.Created_Time, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out created);

            var facebookAsset = new FacebookAsset
            {
                Id = post.Id,
                Content = post.Message ?? string.Empty,
                Time = created,
                StartTime = created,
                UserName = facebookPage.Name,
                UserImageUrl = pictureUrl,
                User = new User { Id = facebookPage.Id, Name = facebookPage.Name, Image = pictureUrl },
                LikesNumber = post.Likes?.Summary?.Total_Count ?? 0,
                IsLiked = post.Likes?.Summary?.Has_Liked ?? false,
                CommentsNumber = post.Comments?.Summary?.Total_Count ?? 0,
                CanComment = post.Comments?.Summary?.Can_Comment ?? false,
                SharesNumber = post.Shares?.Count ?? 0,
                PostUrl = post.Link ?? string.Empty,
                NumberFollowers = facebookPage.Fan_Count
            };

            // An attachment that has sub-attachments contributes their images; otherwise the
            // attachment itself is the single source. Entries without Media.Image are dropped.
            foreach (var attachment in post.Attachments?.Data ?? new PostData[0])
            {
                var subattachments = attachment.Subattachments?.Data ?? new[] { attachment };
                foreach (var image in subattachments.Select(s => s.Media?.Image).Where(i => i != null))
                {
                    facebookAsset.Images.Add(new PostImage { Url = image.Src, Width = image.Width, Height = image.Height });
                }

                // The ?? keeps the first non-null Target id found, so later attachments cannot
                // replace it.
                facebookAsset.VideoId = facebookAsset.VideoId ?? attachment.Target?.Id;
            }

            // The full picture is used only when no attachment yielded an image.
            if (!facebookAsset.Images.Any() && !string.IsNullOrEmpty(post.Full_Picture))
            {
                facebookAsset.Images.Add(new PostImage { Url = post.Full_Picture });
            }

            // A video post needs a Source URL; its size is borrowed from the first image, or 0
            // when there is none. Otherwise any image makes it an image post, and with neither,
            // HasMediaContent and MediaType keep the asset's defaults.
            if (post.Type == "video" && !string.IsNullOrEmpty(post.Source))
            {
                facebookAsset.HasMediaContent = true;
                facebookAsset.MediaType = MediaType.Video;
                facebookAsset.VideoUrl = post.Source;
                facebookAsset.Video.Url = post.Source;
                facebookAsset.Video.Width = facebookAsset.Images.FirstOrDefault()?.Width ?? 0;
                facebookAsset.Video.Height = facebookAsset.Images.FirstOrDefault()?.Height ?? 0;
            }
            else if (facebookAsset.Images.Any())
            {
                facebookAsset.HasMediaContent = true;
                facebookAsset.MediaType = MediaType.Image;
            }

            return facebookAsset;
        }
    }
}
