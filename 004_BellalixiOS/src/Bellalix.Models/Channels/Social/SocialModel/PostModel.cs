/*
 * Declares an empty post model type with no members.
 */
namespace Bellalix.Models.Channels.Social.SocialModel
{
    public class PostModel
    {
    }
}
