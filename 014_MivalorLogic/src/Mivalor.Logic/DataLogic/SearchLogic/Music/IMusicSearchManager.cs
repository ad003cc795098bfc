/*
 * Declares an awaitable Load and a sequence of music predictive items; nothing here enforces that
 * Load runs first.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

using Bellalix.Models.Server.Channels;
using Bellalix.Models.Server.Predictive;

namespace Mivalor.Logic.DataLogic.SearchLogic.Music
{
	public interface IMusicSearchManager
	{
		Task Load();

		IEnumerable<PredictiveItemMusic> MusicItems { get; }

	}
}
