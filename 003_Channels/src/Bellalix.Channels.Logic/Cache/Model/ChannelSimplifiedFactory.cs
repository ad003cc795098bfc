/*
 * Maps each Channel to a ChannelSimplified one to one, keeping input order; an empty input gives
 * an empty result.
 */
namespace Bellalix.Channels.Logic.Cache.Model
{
	using System.Collections.Generic;
	using System.Linq;

	using Bellalix.Models.Channels;

	public class ChannelSimplifiedFactory : IChannelSimplifiedFactory
	{
		public IEnumerable<ChannelSimplified> Create(IEnumerable<Channel> channels)
		{
			IList<ChannelSimplified> channelsSimplified = new List<ChannelSimplified>();
			foreach (var channel in channels)
			{
				// ToList gives the snapshot its own list, so adding or removing entries on the
				// channel's collection later does not change it; a null collection stays null.
				channelsSimplified.Add(new ChannelSimplified
				{
					BackgroundImage = channel.BackgroundImage,
					Color = channel.Color,
					Description = channel.Description,
					Id = channel.Id,
					ImageUrl = channel.ImageUrl,
					IsMagazine = channel.IsMagazine,
					IsPremiumContentAvailable = channel.IsPremiumContentAvailable,
					IsSubscribed = channel.IsSubscribed,
					Name = channel.Name,
					SocialNetworks = channel.SocialNetworks == null ? null : channel.SocialNetworks.ToList()
				});
			}

			return channelsSimplified;
		}
	}
}
