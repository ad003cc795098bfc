/*
 * Pairs a user name with a user type, both kept as text.
 */
namespace Bellalix.Models.Server.Users
{
    public class UserId
    {
        public string UserName { get; set; }
        public string TypeUser { get; set; }
    }
}
