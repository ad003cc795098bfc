// Stand-in for the users API (the app's users base: oauth/* and api/account/*): sign up, e-mail and phone
// confirmation with the codes printed on the console, password and refresh grants, social logins, linked accounts.
using System;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace BackendStandIn
{
    public partial class Backend
    {
        // The link the app understands for confirming an e-mail: a Branch link (https://selvavik.app.link/ + the base64url
        // of its canonical identifier) whose $canonical_identifier is the code as a JSON string; MainActivity.InitSessionComplete
        // fails to read it as a ShareModel and hands the string to ConfirmMail.
        private const string LinkPrefix = "https://selvavik.app.link/";

        /// <summary>
        /// Handlers registered without the final true read r.User, the signed-in caller. Those
        /// registered with it find their user from request fields instead.
        /// </summary>
        private void MapAccounts()
        {
            Map("POST", "oauth/token", r =>
            {
                // Under UpdateRequired, every refresh answers 426 before any lookup. A known
                // refresh token is handed back to Issue, so only a new access token is minted. A
                // missing refresh_token becomes the empty string so the lookup never gets null.
                if (r.Q("grant_type") == "refresh_token")
                {
                    if (UpdateRequired)
                    {
                        return new Reply { Status = 426, Text = "{\"Error\":{\"IsValid\":false,\"ErrorMessage\":\"UpgradeRequired\"},\"Data\":null}" };
                    }
                    var refresh = r.Q("refresh_token") ?? string.Empty;
                    return refreshTokens.TryGetValue(refresh, out var id) ? Ok(Issue(users[id], refresh)) : Fail("invalid_grant");
                }
                // Both Username and Email are compared with the sent username. Unknown user and
                // wrong password give the same UserError. EmailNotConfirmed only shows after the
                // password matched.
                var user = users.Values.FirstOrDefault(u => string.Equals(u.Username, r.Q("username"), NoCase) || string.Equals(u.Email, r.Q("username"), NoCase));
                if (user == null || user.Password == null || user.Password != r.Q("password"))
                {
                    return Fail("UserError");
                }
                return user.Confirmed ? Ok(Issue(user, null)) : Fail("EmailNotConfirmed");
            }, true);
            Map("POST", "oauth/ExternalLogin", r =>
            {
                var name = SocialUser(r);
                if (name == null)
                {
                    return Fail("InvalidExternalToken");
                }
                var provider = r.Q("Provider");
                // An existing identity with the same Provider and ProviderKey wins. Otherwise a
                // confirmed user is made with a provider prefix: Facebook and "ann" give "FB_ann",
                // and an unlisted provider gives "IN_ann".
                var user = users.Values.FirstOrDefault(u => u.Identities.Any(i => (string)i["Provider"] == provider && (string)i["ProviderKey"] == name));
                if (user == null)
                {
                    var prefix = provider == "Facebook" ? "FB_" : provider == "Google" ? "GO_" : provider == "Twitter" ? "TW_" : "IN_";
                    user = NewUser(prefix + name, string.Empty, (string)Account(NetworkName(provider), name)?["name"] ?? name, r.Q("CountryCode"));
                    user.Confirmed = true;
                }
                // Link first drops any earlier identity of this provider, so each login stores the
                // latest token.
                Link(user, r, provider, name);
                // A profile channel is only made when asked for and the user has none yet, so
                // repeated logins add no channels.
                if (r.Q("CreateProfileChannel")?.ToLower() == "true" && MainOf(user) == null)
                {
                    NewChannel(user, new JObject { ["Name"] = FreeName(name.ToLower()) }, true);
                }
                return Ok(Issue(user, null));
            }, true);
            Map("POST", "api/account/create", r =>
            {
                var email = r.Q("Email");
                // Duplicates are checked both on the e-mail and on the username (the e-mail when
                // none is sent), and both give MailAlreadyTaken.
                if (string.IsNullOrWhiteSpace(email) || string.IsNullOrEmpty(r.Q("Password")))
                {
                    return Fail("InvalidData");
                }
                if (users.Values.Any(u => string.Equals(u.Email, email, NoCase) || string.Equals(u.Username, r.Q("Username") ?? email, NoCase)))
                {
                    return Fail("MailAlreadyTaken");
                }
                var user = NewUser(r.Q("Username") ?? email, email, r.Q("FullName") ?? email, r.Q("CountryCode"));
                user.Password = r.Q("Password");
                if (r.Q("CreateProfileChannel")?.ToLower() == "true")
                {
                    NewChannel(user, new JObject { ["Name"] = FreeName(email.Split('@')[0].ToLower()) }, true);
                }
                SendEmail("CONFIRM", user);
                return Ok(SessionJson(user));
            }, true);
            Map("GET", "api/account/sendemailconfirmation", r =>
            {
                // Only an unconfirmed account can have its mail resent. SendEmail keeps an
                // existing EmailCode, so earlier links stay valid.
                var user = users.Values.FirstOrDefault(u => string.Equals(u.Email, r.Q("email"), NoCase) && !u.Confirmed);
                if (user == null)
                {
                    return Fail("NoUnconfirmedAccount", false);
                }
                SendEmail("CONFIRM", user);
                return Ok(true);
            }, true);
            Map("GET", "api/account/ConfirmEmail", r =>
            {
                // The EmailCode != null test keeps a missing code from matching users who have no
                // code.
                var user = users.Values.FirstOrDefault(u => u.EmailCode != null && u.EmailCode == r.Q("info.code"));
                if (user == null)
                {
                    return Fail("InvalidCode", false);
                }
                user.Confirmed = true;
                // The same code also finishes a reset, moving PendingPassword in. Clearing the
                // code makes the link single-use.
                user.Password = user.PendingPassword ?? user.Password;
                user.PendingPassword = user.EmailCode = null;
                return Ok(true);
            }, true);
            Map("PUT", "api/account/ForgotPassword", r =>
            {
                var user = users.Values.FirstOrDefault(u => string.Equals(u.Email, r.Q("email"), NoCase));
                if (user == null || string.IsNullOrEmpty(r.Q("newPassword")))
                {
                    return Fail("UserError");
                }
                // The old password keeps working until the mailed link is followed.
                user.PendingPassword = r.Q("newPassword");
                SendEmail("RESET", user);
                return Ok(null);
            }, true);
            Map("PUT", "api/account/ChangePassword", r =>
            {
                // Accounts without a password, such as those made by external login, always get
                // UserError here.
                if (r.User.Password == null || r.User.Password != r.Q("oldPassword") || string.IsNullOrEmpty(r.Q("newPassword")))
                {
                    return Fail("UserError");
                }
                r.User.Password = r.Q("newPassword");
                return Ok(null);
            });
            Map("GET", "api/account/user", r => Ok(SessionJson(r.User)));
            Map("PUT", "api/account/ChangeProperties", r =>
            {
                // Fields not sent keep their old values.
                r.User.DeviceId = r.Q("DeviceID") ?? r.User.DeviceId;
                r.User.CountryCode = r.Q("CountryCode") ?? r.User.CountryCode;
                return Ok(null);
            });
            Map("PUT", "api/account/ChangePhoneNumber", r =>
            {
                // An optional '+' then six or more digits or spaces: "+47 123 456" passes,
                // "12-34-56" fails.
                if (!Regex.IsMatch(r.Q("phoneNumber") ?? string.Empty, @"^\+?[0-9 ]{6,}$"))
                {
                    return Fail("PhoneNumberFormat");
                }
                r.User.NewPhoneNumber = r.Q("phoneNumber");
                // The upper bound is exclusive, so the code is always six digits. The number only
                // becomes PhoneNumber on confirmation.
                r.User.PhoneCode = random.Next(100000, 1000000).ToString();
                Print("SMS", r.User.NewPhoneNumber, r.User.PhoneCode);
                return Ok(null);
            });
            Map("PUT", "api/account/ConfirmPhoneNumber", r =>
            {
                // A wrong code leaves PhoneCode set, so the person can retry. Success clears it.
                if (r.User.PhoneCode == null || r.User.PhoneCode != r.Q("code"))
                {
                    return Fail("InvalidCode");
                }
                r.User.PhoneNumber = r.User.NewPhoneNumber;
                r.User.PhoneNumberConfirmed = true;
                r.User.PhoneCode = null;
                return Ok(null);
            });
            Map("POST", "api/account/LinkProvider", r =>
            {
                var name = SocialUser(r);
                var provider = r.Q("Provider");
                // This fails when another user already holds this provider identity. Linking it
                // again to the same user replaces the stored one.
                if (name == null || users.Values.Any(u => u != r.User && u.Identities.Any(i => (string)i["Provider"] == provider && (string)i["ProviderKey"] == name)))
                {
                    return Fail("InvalidExternalToken", false);
                }
                Link(r.User, r, provider, name);
                return Ok(true);
            });
            Map("POST", "api/account/UnLinkProvider", r =>
            {
                // Providers are compared through NetworkName on both sides, unlike Link, which
                // compares the raw Provider strings.
                var removed = r.User.Identities.RemoveAll(i => NetworkName(i["Provider"]) == NetworkName(r.Q("Provider")));
                return removed > 0 ? Ok(true) : Fail("NotLinked", false);
            });
        }

        private JObject Issue(User user, string refresh)
        {
            // Access tokens expire after TokenLifetime, while refresh tokens carry no expiry here.
            // NewUser is true only on a user's first issue.
            var access = "at-" + Guid.NewGuid().ToString("N");
            refresh = refresh ?? "rt-" + Guid.NewGuid().ToString("N");
            var expires = DateTime.UtcNow + TokenLifetime;
            accessTokens[access] = (user.Id, expires);
            refreshTokens[refresh] = user.Id;
            var token = new JObject
            {
                ["AccessToken"] = access, ["RefreshToken"] = refresh, ["Expires"] = expires, ["NewUser"] = !user.TokenIssued
            };
            user.TokenIssued = true;
            return token;
        }

        private User UserOfToken(Req r)
        {
            var header = r.Header("Authorization") ?? string.Empty;
            // Seven is the length of "Bearer ". An unknown or expired token yields null.
            var token = header.StartsWith("Bearer ", NoCase) ? header.Substring(7).Trim() : null;
            return token != null && accessTokens.TryGetValue(token, out var entry) && entry.Expires > DateTime.UtcNow ? users[entry.User] : null;
        }

        /// <summary>The token of a sign-in stand-in, "stand-in-provider-user", sent in Token or AuthCode for the Provider sent.</summary>
        private static string SocialToken(Req r)
        {
            var prefix = "stand-in-" + r.Q("Provider")?.ToLower() + "-";
            return new[] { r.Q("Token"), r.Q("AuthCode") }.FirstOrDefault(t => t != null && t.StartsWith(prefix) && t.Length > prefix.Length);
        }

        private static string SocialUser(Req r)
        {
            var token = SocialToken(r);
            return token?.Substring(token.IndexOf('-', 9) + 1);
        }

        private void Link(User user, Req r, string provider, string name)
        {
            // Keeps at most one identity per provider.
            user.Identities.RemoveAll(i => (string)i["Provider"] == provider);
            user.Identities.Add(new JObject { ["Provider"] = provider, ["ProviderKey"] = name, ["Username"] = name, ["Token"] = SocialToken(r), ["TokenSecret"] = r.Q("TokenSecret") });
        }

        private void SendEmail(string kind, User user)
        {
            user.EmailCode = user.EmailCode ?? Guid.NewGuid().ToString("N").Substring(0, 16);
            var identifier = Convert.ToBase64String(Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(user.EmailCode)));
            Print(kind, user.Email, LinkPrefix + identifier.TrimEnd('=').Replace('+', '-').Replace('/', '_'));
        }
    }
}
