using System;
using System.Collections.Generic;

namespace Bellalix.Models.Server.SocialMedia.Twitter
{
	/// <summary>
	/// Tweet representation
	/// </summary>
	public class Tweet
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="Tweet"/> class
		/// </summary>
		public Tweet()
		{
			// Every collection has a private setter, so only this class can replace them. A new
			// Tweet never starts with a null list, and callers fill the lists in place.
			// FavouriteCount is nullable, unlike RetweetCount, so a missing value stays null
			// rather than 0. An unset Date is DateTime.MinValue.
			this.UsersMentioned = new List<string>();
			this.ImagesFiles = new List<string>();
			this.VideoFiles = new List<string>();
			this.Links = new List<string>();
			// Keyed by string and starts empty. This class does not tie its entries to
			// ImagesFiles, so the two can hold different counts.
			this.ImagesSizes = new Dictionary<string, Size>();
		}
		/// <summary>
		/// Get or set the id
		/// </summary>
		public string Id{ get; set; }
		/// <summary>
		/// Gets or sets the name of the user.
		/// </summary>
		/// <value>The name of the user.</value>
		public string UserName{ get; set; }
		/// <summary>
		/// URL to user's profile.
		/// </summary>
		/// <value>The direction of the user.</value>
		public string UserDirection{ get; set; }
		/// <summary>
		/// Gets or sets the post (tweet) creation date
		/// </summary>
		/// <value>The post's date.</value>
		public DateTime Date{ get; set; }
		/// <summary>
		/// Gets or sets the post (tweet) text.
		/// </summary>
		/// <value>The message.</value>
		public string Message{ get; set; }
		/// <summary>
		/// Gets or sets the language the post is written in
		/// </summary>
		/// <value>The language.</value>
		public string Language{ get; set; }
		/// <summary>
		/// Gets or sets retweet count
		/// </summary>
		/// <value>The number of retweets.</value>
		public int RetweetCount{ get; set; }
		/// <summary>
		/// Gets or sets favorite count
		/// </summary>
		/// <value>The number of favorites.</value>
		public int? FavouriteCount{ get; set; }
		/// <summary>
		/// Gets or sets the user's profile image url.
		/// </summary>
		/// <value>The user's image url.</value>
		public string UserImageUrl{ get; set; }
		/// <summary>
		/// Gets or sets the user's profile background image URL.
		/// </summary>
		/// <value>The background image URL.</value>
		public string BackgroundImageUrl{ get; set; }
		/// <summary>
		/// True if post's been favorited
		/// </summary>
		/// <value><c>true</c> if this instance is favorited; otherwise, <c>false</c>.</value>
		public bool Favorited{ get; set; }
		/// <summary>
		/// True if the post's been retweeted
		/// </summary>
		/// <value><c>true</c> if this instance is re tweeted; otherwise, <c>false</c>.</value>
		public bool ReTweeted{ get; set; }
		/// <summary>
		/// List of all users mentioned by post
		/// </summary>
		public IList<string> UsersMentioned{ get; private set; }
		/// <summary>
		/// List of all images references by posts
		/// </summary>
		public IList<string> ImagesFiles{ get; private set; }
		/// <summary>
		/// List of all videos referecens by posts
		/// </summary>
		public IList<string> VideoFiles{ get; private set; }
		/// <summary>
		/// List of all links referenced by post
		/// </summary>
		public IList<string> Links{ get; private set; }

		/// <summary>
		/// In case the post was re-tweeted, the original posts' id
		/// </summary>
		public ulong ReTweedId{ get; set; }

		/// <summary>
		/// Images size.
		/// </summary>
		/// <returns>The images size.</returns>
		public  IDictionary<string, Size> ImagesSizes { get; private set; }
		
		/// <summary>
		/// Gets or sets the number of followers of the user the tweet belongs to
		/// </summary>
		/// <value>The number of followers.</value>
		public int NumberFollowers { get; set; }
	}
}
