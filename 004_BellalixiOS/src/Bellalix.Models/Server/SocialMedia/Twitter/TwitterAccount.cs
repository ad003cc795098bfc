namespace Bellalix.Models.Server.SocialMedia.Twitter
{
	/// <summary>
	/// Represents a twitter account
	/// </summary>
	public class TwitterAccount
	{
		/// <summary>
		/// Gets or sets the consumer key of the twitter application
		/// </summary>
		/// <value>The consumer key.</value>
		public string ConsumerKey{ get; set; }

		/// <summary>
		/// Consumer secret
		/// </summary>
		/// <value>The consumer secret.</value>
		public string ConsumerSecret{ get; set; }

		/// <summary>
		/// Gets or sets the o auth token.
		/// </summary>
		/// <value>The o auth token.</value>
		public string OAuthToken{ get; set; }

		/// <summary>
		/// Gets or sets the oauth secret token
		/// </summary>
		/// <value>The oauth secret token.</value>
		public string OAuthTokenSecret{ get; set; }

		/// <summary>
		/// Gets or sets the screen name (twitter name).
		/// </summary>
		/// <value>The name of the screen.</value>
		public string ScreenName{ get; set; }

		/// <summary>
		/// Gets or sets the user id, generic for all the twitter api's
		/// </summary>
		/// <value>The user identifier.</value>
		public ulong UserId{ get; set; }
	}
}
