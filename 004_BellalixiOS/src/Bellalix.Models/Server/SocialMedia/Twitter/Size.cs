/*
 * Declares a Twitter Size type that has no members.
 */
namespace Bellalix.Models.Server.SocialMedia.Twitter
{
	public class Size
	{
	}
}
