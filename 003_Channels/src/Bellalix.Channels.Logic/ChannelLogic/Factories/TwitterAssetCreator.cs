/*
 * Maps each Tweet to a TwitterAsset appended to the caller's list, copying text, user, counts and
 * retweet details, then its image sizes, image files and video. A video makes the asset a video
 * post; otherwise any image makes it an image post. Input that is not a sequence of Tweet adds
 * nothing.
 */
using System.Collections.Generic;
using System.Linq;
using Bellalix.Models.Channels;
using Bellalix.Models.Server.SocialMedia.Twitter;

namespace Bellalix.Channels.Logic.ChannelLogic.Factories
{
    public class TwitterAssetCreator : IAssetsCreator
    {
        public void Create(IList<AssetBase> assets, object elements)
        {
            var tweets = elements as IEnumerable<Tweet>;

            if (tweets == null)
            {
                return;
            }

            foreach (var tweet in tweets)
            {
                // The user name fills both the user Id and Name, and RetweetCount fills both
                // ReTweetCount and SharesNumber.
                var twitterAsset = new TwitterAsset
                {
                    Id = tweet.Id,
                    Content = tweet.Message,
                    Time = tweet.Date,
                    StartTime = tweet.Date,
                    UserName = tweet.UserName,
                    UserImageUrl = tweet.UserImageUrl,
                    UserDirection = tweet.UserDirection,
                    BackgroundImageUrl = tweet.BackgroundImageUrl,
                    User = new User { Id = tweet.UserName, Name = tweet.UserName, Image = tweet.UserImageUrl },
                    LikesNumber = tweet.FavouriteCount ?? 0,
                    IsLiked = tweet.Favorited,
                    ReTweetCount = tweet.RetweetCount,
                    SharesNumber = tweet.RetweetCount,
                    ReTweeted = tweet.ReTweeted,
                    RetweetId = tweet.ReTweedId,
                    UsersMentioned = tweet.UsersMentioned,
                    PostUrl = tweet.Links.FirstOrDefault() ?? string.Empty,
                    NumberFollowers = tweet.NumberFollowers.ToString()
                };

                // Links, ImagesSizes, ImagesFiles and VideoFiles are enumerated without null
                // checks, so each must be non-null.
                foreach (var imageSize in tweet.ImagesSizes)
                {
                    twitterAsset.ImagesSizes.Add(imageSize.Key, imageSize.Value);
                }

                foreach (var imageFile in tweet.ImagesFiles)
                {
                    twitterAsset.Images.Add(new PostImage { Url = imageFile });
                }

                // Only the first video file is used, stored in both VideoUrl and Video.Url; the
                // video size is not set here.
                if (tweet.VideoFiles.Any())
                {
                    twitterAsset.HasMediaContent = true;
                    twitterAsset.MediaType = MediaType.Video;
                    twitterAsset.VideoUrl = tweet.VideoFiles.First();
                    twitterAsset.Video.Url = twitterAsset.VideoUrl;
                }
                else if (twitterAsset.Images.Any())
                {
                    twitterAsset.HasMediaContent = true;
                    twitterAsset.MediaType = MediaType.Image;
                }

                assets.Add(twitterAsset);
            }
        }
    }
}
