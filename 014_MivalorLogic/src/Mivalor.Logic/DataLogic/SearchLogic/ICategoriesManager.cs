/*
 * Declares an awaitable Load and a Categories sequence; the interface does not require Load to
 * finish before Categories is read.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

using Bellalix.Models.Server.Channels;

namespace Mivalor.Logic.DataLogic.SearchLogic
{
	public interface ICategoriesManager
	{
		Task Load();

		IEnumerable<Category> Categories { get; }
	}
}
