/*
 * Declares conversions from each social network's search result into a list of Feed. Facebook
 * takes SearchData, Twitter takes a list of users, Instagram takes an InstagramSearchUser, and
 * YouTube takes a fully qualified Youtube model. The CoachingFoot import is not used by any
 * signature here.
 */
using System.Collections.Generic;
using Bellalix.Models;
using Bellalix.Models.ModelClient;
using Bellalix.Models.Server.SocialMedia.CoachingFoot;
using Bellalix.Models.Server.SocialMedia.Facebook;
using Bellalix.Models.Server.SocialMedia.Instagram;
using Bellalix.Models.Server.SocialMedia.Youtube;
using LinqToTwitter;
using User = LinqToTwitter.User;

namespace Mivalor.Logic.Factories
{
	public interface ISocialMediaFactory
	{
		List<Feed> FactoryFacebook(SearchData searchData);
		/// <summary>
		/// User is the LinqToTwitter type through the alias above, not a Bellalix user model.
		/// </summary>
		List<Feed> FactoryTwitter(List<User> searchTwitter);
		List<Feed> FactoryInstagram(InstagramSearchUser searchInstagram);
		List<Feed> FactoryYoutube(Bellalix.Models.Server.SocialMedia.Youtube.Youtube youtubeSearch);
	}
}
