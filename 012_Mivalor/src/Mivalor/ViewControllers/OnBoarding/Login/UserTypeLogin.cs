using Bellalix.Models.Server.Subscription;
using Bellalix.Models.Scheduling;

namespace Mivalor.ViewControllers.OnBoarding.Login
{
	public enum UserTypeLogin {
		User,
		NewUser
	}
}
