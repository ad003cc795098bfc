/*
 * Declares a login with a social connection that returns a bool and can create a profile when
 * autoCreateProfile is passed as true.
 */
using System.Threading.Tasks;

using Bellalix.Models.ServerConnection.Server;

namespace Mivalor.Logic.OnBoarding
{
	public interface ILoginViewManager
	{
		Task<bool> Login(SocialConnection socialConnection, bool autoCreateProfile = false);
	}
}
