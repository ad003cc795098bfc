/*
 * Builds InstagramAsset objects from Instagram profile data and appends them to the caller's list.
 * Input that is not a sequence of InstagramProfile adds nothing, profiles with null Data are
 * skipped, and each media item becomes one asset. CreateAsset converts the Unix creation time,
 * copies caption, user and counts, and adds the standard-resolution image, video and location when
 * present.
 */
using System;
using System.Collections.Generic;
using Bellalix.Models.Channels;
using Bellalix.Models.Server.SocialMedia.Instagram;

namespace Bellalix.Channels.Logic.ChannelLogic.Factories
{
    public class InstagramAssetCreator : IAssetsCreator
    {
        public void Create(IList<AssetBase> assets, object elements)
        {
            var instagramProfiles = elements as IEnumerable<InstagramProfile>;

            if (instagramProfiles == null)
            {
                return;
            }

            foreach (var instagramProfile in instagramProfiles)
            {
                if (instagramProfile.Data == null)
                {
                    continue;
                }

                foreach (var media in instagramProfile.Data)
                {
                    assets.Add(this.CreateAsset(instagramProfile, media));
                }
            }
        }

        private InstagramAsset CreateAsset(InstagramProfile instagramProfile, Data media)
        {
            long seconds;
            // A missing or non-numeric created_time leaves seconds at 0, so the time becomes the
            // Unix epoch and the item sorts near the start of the feed.
            long.TryParse(media.created_time, out seconds);
            var created = DateTimeOffset.FromUnixTimeSeconds(seconds).UtcDateTime;

            // MediaType starts as Image even when no image is found below; HasMediaContent is not
            // set by this creator.
            var instagramAsset = new InstagramAsset
            {
                Id = media.Id,
                Content = media.Caption?.Text ?? string.Empty,
                Time = created,
                StartTime = created,
                UserName = media.User?.UserName,
                UserImageUrl = media.User?.Profile_picture,
                User = new Bellalix.Models.Channels.User { Id = media.User?.Id, Name = media.User?.UserName, Image = media.User?.Profile_picture },
                LikesNumber = media.Likes?.Count ?? 0,
                IsLiked = media.User_Has_Liked,
                CommentsNumber = media.Comments?.Count ?? 0,
                PostUrl = media.Link ?? string.Empty,
                NumberFollowers = instagramProfile.NumberOfFollowers.ToString(),
                MediaType = MediaType.Image
            };

            var image = media.Images?.Standard_resolution;
            if (image != null)
            {
                instagramAsset.Images.Add(new PostImage { Url = image.Url, Width = image.Width, Height = image.Height });
            }

            var video = media.Videos?.Standard_resolution;
            // Both conditions are needed: the type must be "video" and a standard-resolution video
            // must exist, otherwise the asset stays an image.
            if (media.Type == "video" && video != null)
            {
                instagramAsset.MediaType = MediaType.Video;
                instagramAsset.VideoUrl = video.Url;
                instagramAsset.Video.Url = video.Url;
                instagramAsset.Video.Width = video.Width;
                instagramAsset.Video.Height = video.Height;
            }

            // The location's Name is stored as Locality.
            if (media.Location != null)
            {
                instagramAsset.Location.Latitude = media.Location.Latitude;
                instagramAsset.Location.Longitude = media.Location.Longitude;
                instagramAsset.Location.Locality = media.Location.Name;
            }

            return instagramAsset;
        }
    }
}
