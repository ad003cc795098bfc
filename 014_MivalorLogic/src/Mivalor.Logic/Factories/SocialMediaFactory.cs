/*
 * Turns search results from Facebook, Twitter, Instagram and YouTube into one shared list of Feed
 * items. Each method walks its input's items in order and builds one Feed per item, filling in the
 * user name, network type, image URL and id as text. The methods share no state and can be called
 * in any order.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Mivalor.Logic;
using Mivalor.Logic.Factories;
using Mivalor.Logic.GPSLogic;

using Bellalix.Models;

using LinqToTwitter;
using User = LinqToTwitter.User;

using Bellalix.Models.Server.SocialMedia.Facebook;
using Bellalix.Models.Server.SocialMedia.Instagram;
using Bellalix.Models.Server.SocialMedia.Youtube;
using Bellalix.Models.ModelClient;
using Bellalix.Models.Views;

namespace Mivalor.Logic.Factories
{
    public class SocialMediaFactory : ISocialMediaFactory
    {
        public List<Feed> FactoryFacebook(SearchData searchData)
        {
            var list = new List<Feed>();

            foreach (var data in searchData.data)
            {
                var feed = new Feed();
                feed.UserName = data.name;
                feed.SocialNetwork = SocialNetworkType.Facebook;
                feed.Image = string.Format("http://graph.facebook.com/{0}/picture?type=large",data.id);
                feed.Id = data.id;
                list.Add(feed);
            }

            return list; 
        }

        public List<Feed> FactoryTwitter(List<User> searchTwitter)
        {
            var list = new List<Feed>();

            foreach (var data in searchTwitter)
            {
                var feed = new Feed();
                // The screen name gets an "@" prefix, so "abc" is shown as "@abc".
                feed.UserName = "@" + data.ScreenNameResponse;
                feed.SocialNetwork = SocialNetworkType.Twitter;
                feed.Image = data.ProfileImageUrl;
                // The numeric user id is turned into text so that every network fills the same
                // string Id field.
                feed.Id = data.UserIDResponse.ToString();
                list.Add(feed);
            }

            return list;

        }

        public List<Bellalix.Models.ModelClient.Feed> FactoryInstagram(InstagramSearchUser searchInstagram)
        {

            var list = new List<Feed>();

            foreach (var data in searchInstagram.Data)
            {
                var feed = new Feed();
                // Instagram items show the full name, not the handle.
                feed.UserName = data.Full_name;
                feed.SocialNetwork = SocialNetworkType.Instagram;
                feed.Image = data.Profile_picture;
                feed.Id = data.Id.ToString();
                list.Add(feed);
            }

            return list;
        }

        /// <summary>
        /// Ens retorna les dades en el format que ens interessa després de la consulta a Youtube
        /// </summary>
        public List<Feed> FactoryYoutube(Youtube youtubeSearch)
        {
            var list = new List<Feed>();

            foreach (var data in youtubeSearch.Items)
            {
                var feed = new Feed();
                feed.UserName = data.Snippet.ChannelTitle;
                feed.SocialNetwork = SocialNetworkType.YouTube;
                // The high-resolution thumbnail is used as the image, and the channel id is used
                // as the feed id.
                feed.Image = data.Snippet.thumbnails.High.Url;
                feed.Id = data.Id.ChannelId.ToString();
                list.Add(feed);
            }

            return list;

        }

    }
}
