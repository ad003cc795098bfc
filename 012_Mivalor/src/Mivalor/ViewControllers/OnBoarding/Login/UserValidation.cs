
/*
 * Holds an email, a password and a UserTypeLogin as plain settable properties.
 */
namespace Mivalor.ViewControllers.OnBoarding.Login
{
	public class UserValidation
	{	
		public string Email { get; set; }
		public string Password { get; set; }
		public UserTypeLogin UserType {get;set;}
	}
}
