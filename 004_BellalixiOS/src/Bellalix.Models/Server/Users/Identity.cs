/*
 * One linked sign-in identity: provider, key and username, with its token and token secret.
 */
namespace Bellalix.Models.Server.Users
{
    public class Identity
    {
        public string Provider { get; set; }
        public string ProviderKey { get; set; }
        public string Username { get; set; }
        public string Token { get; set; }
        public string TokenSecret { get; set; }
    }
}
