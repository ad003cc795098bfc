/*
 * Declares share link handling: Parse takes the link text and returns nothing, so parsed results
 * reach callers only through the three events or the settable ShareModel. IsLogged passes in the
 * login state, and the two awaitable methods load the share model and check for pending shares.
 */
using System;
using System.Threading.Tasks;

using Bellalix.Models.ShareLink;
using Bellalix.Models.Server.TuneMojis;

namespace Mivalor.Logic.Share
{
	public interface IShareLinkParser
	{
		event EventHandler<ShareClientModel> OnShareRecived;
		event EventHandler<bool> OnBlockScreen;
		event EventHandler<TuneMoji> OnShareTuneMojiRecived;

		void Parse(string infoLink);

		Task GetShareClientModel();

		Task CheckIfWeHaveShareContentPending();

		ShareModel ShareModel { get; set; }

		void IsLogged(bool isLogged);
	}
}
