/*
 * Declares an awaitable Channel factory whose isProfile flag is false unless the caller passes
 * true.
 */
using System.Threading.Tasks;
using Bellalix.Models.Channels;

namespace Mivalor.Logic.Factories
{
	public interface IChannelCreator
	{
		Task<Channel> Create(bool isProfile = false);
	}
}
