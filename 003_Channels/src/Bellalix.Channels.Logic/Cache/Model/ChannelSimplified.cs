/*
 * Plain data copy of a channel's display, subscription and social network fields, as built by
 * ChannelSimplifiedFactory.
 */
namespace Bellalix.Channels.Logic.Cache.Model
{
	using System.Collections.Generic;

	using Bellalix.Models.Server.Channels;

	public class ChannelSimplified
	{
		public string Id { get; set; }

		public string Name { get; set; }

		public string Description { get; set; }

		public string ImageUrl { get; set; }

		public string BackgroundImage { get; set; }

		public string Color { get; set; }

		public bool IsPremium { get; set; }

		public bool IsPremiumContentAvailable { get; set; }

		public bool IsSubscribed { get; set; }

		/// <summary>
		/// Null when the source channel has none; otherwise a separate list from the channel's own
		/// collection.
		/// </summary>
		public List<SocialNetwork> SocialNetworks { get; set; }

		public bool IsMagazine { get; set; }
	}
}
