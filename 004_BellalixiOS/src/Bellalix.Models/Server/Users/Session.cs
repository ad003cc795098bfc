/*
 * A signed-in user's session data: contact and phone details, a pending new phone number,
 * identities in Identities and FakeIdentities, and the user's packages. PhoneNumberConfirmed is
 * nullable, so the confirmation may be unknown.
 */
using System.Collections.Generic;
using Bellalix.Models.Server.Channels;

namespace Bellalix.Models.Server.Users
{
    public class Session
    {
        public int Id { get; set; }
        public string Email { get; set; }
        public string Username { get; set; }
        public string FullName { get; set; }
        public string CountryCode { get; set; }
        public string PhoneNumber { get; set; }
        public bool? PhoneNumberConfirmed { get; set; }
        public string NewPhoneNumber { get; set; }
        public IList<Identity> Identities { get; set; }
        public IList<Identity> FakeIdentities { get; set; }
        public IList<Package> Packages { get; set; }
    }
}
