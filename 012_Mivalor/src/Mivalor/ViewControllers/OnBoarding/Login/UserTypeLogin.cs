
/*
 * Lists four login modes, valued 0 to 3 in the order they are declared.
 */
namespace Mivalor.ViewControllers.OnBoarding.Login
{
	public enum UserTypeLogin {
		User,
		NewUser,
		Password,
		ForgotPassword
	}
}
