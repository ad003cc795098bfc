/*
 * Access and refresh tokens, an optional expiry time and a new-user flag.
 */
using System;

namespace Bellalix.Models.Server.Users
{
    public class Token
    {
        public string AccessToken { get; set; }
        public string RefreshToken { get; set; }
        public DateTime? Expires { get; set; }
        public bool NewUser { get; set; }
    }
}
