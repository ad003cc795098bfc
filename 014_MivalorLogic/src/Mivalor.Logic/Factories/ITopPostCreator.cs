/*
 * Declares one Create that takes a Channel and returns nothing, so any result is a change to that
 * channel or to other state.
 */
using Bellalix.Models.Channels;


namespace Mivalor.Logic.Factories
{
	public interface ITopPostCreator
	{
		void Create(Channel channel);
	}
}
