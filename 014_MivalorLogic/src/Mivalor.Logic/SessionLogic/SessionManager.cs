/*
 * Keeps the signed-in user's session and the seven server connection managers in step with it.
 * IsLogged restores a stored login at startup, and Loggin signs in with a new token. Both go
 * through CheckAccounts, which pushes Settings.Token and the country code to the connection
 * managers, reloads user details into Settings.Session and sessionMemory, and, when premium rules
 * allow, applies identities and packages. Linking, unlinking and phone-number calls reload details
 * through CheckUserDetails. Logout is gated by canLogout: a request made while the gate is closed
 * is stored in userIsLogginOut and carried out by EnableLogout. Token refreshes and regained
 * connectivity rerun CheckAccounts.
 */
using Bellalix.Channels.Logic.ChannelLogic.Managers;
using Bellalix.Channels.Logic.Music.Keys;
using Bellalix.Models.Server.Users;
using Bellalix.Models.Views;
using Bellalix.ServerConnection;
using Bellalix.ServerConnection.Managers;
using Bellalix.Utils.AppMessage;
using Bellalix.Utils.Tools;
using Mivalor.Logic.DataLogic;
using Mivalor.Logic.DownloadManager;
using Mivalor.Logic.Premium;
using Plugin.Settings;
using Plugin.Settings.Abstractions;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace Mivalor.Logic.SessionLogic
{
    public class SessionManager : ISessionManager
    {
        private readonly IRegistrationManager registrationManager;
        private readonly IConnectionChannelsManager channelsManager;
        private readonly ISocialAccountsManager socialAccountsManager;
        private readonly IConnectionChannelsMusicManager connectionMusicManager;
        private readonly ICacheLogicManager cacheManager;
        private readonly ITokenManager tokenManager;
        private readonly ISocialLogin socialLogin;
        private readonly ILocalize localizeService;
        private readonly IUserDialogs userDialogs;
        private readonly IKeysManager keysManager;
        private readonly IConnectionChannelContentManager connectionChannelContentManager;
        private readonly IConnectionTrendingManager connectionTrendingManager;
        private readonly IConnectionRecommendedManager connectionRecommendedManager;
        private readonly IConnectionSearchManager connectionSearchManager;
        private readonly IDownloadManagerLogic downloadManagerLogic;
        private readonly INetworkChecker networkChecker;
        private readonly IPremiumManager premiumManager;
        private readonly IPremiumLogicManager premiumLogicManager;
        private readonly IAuxiliarMethods auxiliarMethods;

        /// <summary>
        /// Gate for Logout. While it is false, a Logout call only records the request in
        /// userIsLogginOut. EnableLogout sets it to true, and so do IsLogged's failure paths just
        /// before their own Logout. A completed logout sets it back to false.
        /// </summary>
        private bool canLogout;
        /// <summary>
        /// A pending logout request. EnableLogout carries it out, while Loggin and a completed
        /// Logout clear it.
        /// </summary>
        private bool userIsLogginOut;
        /// <summary>
        /// Backs JustLogout. The class itself never changes it, so any value other than false comes
        /// from callers of the property or of this public field.
        /// </summary>
        public bool justLogout = false;
        /// <summary>
        /// In-memory copy of the user's Session. The constructor seeds it from Settings.Session. It
        /// is replaced together with Settings.Session whenever fetched user details have a
        /// non-blank Username, and Logout sets it to null.
        /// </summary>
        private Session sessionMemory;
        /// <summary>
        /// Backing delegates for the explicitly implemented ISessionManager events, so subscribers
        /// can reach those events only through an ISessionManager reference.
        /// </summary>
        private EventHandler onLogout;
        private EventHandler onPackagesChanged;

        /// <summary>
        /// Returns sessionMemory, which is null after Logout or when nothing was persisted.
        /// GetUserId, LinkAccounts and AddPhoneNumber dereference it directly, so they need a
        /// non-null session.
        /// </summary>
        public Session Session
        {
            get
            {
                return sessionMemory;
            }
        }
        public bool JustLogout
        {
            get { return justLogout; }
            set { justLogout = value; }
        }

        /// <summary>
        /// Stores the dependencies and seeds sessionMemory from the persisted Settings.Session, so
        /// Session already holds the last saved session before IsLogged runs.
        /// </summary>
        public SessionManager(IRegistrationManager registrationManager,
                              ISocialAccountsManager socialAccountsManager,
                              ICacheLogicManager cacheManager,
                              ITokenManager tokenManager,
                              ISocialLogin socialLogin,
                              ILocalize localizeService,
                              IUserDialogs userDialogs,
                              IConnectionChannelsManager channelsManager,
                              IConnectionChannelContentManager connectionChannelContentManager,
                              IConnectionSearchManager connectionSearchManager,
                              IConnectionChannelsMusicManager connectionMusicManager,
                              IKeysManager keysManager,
                              IDownloadManagerLogic downloadManagerLogic,
                              INetworkChecker networkChecker,
                              IPremiumManager premiumManager,
                              IPremiumLogicManager premiumLogicManager,
                              IConnectionTrendingManager connectionTrendingManager,
                              IConnectionRecommendedManager connectionRecommendedManager,
                              IAuxiliarMethods auxiliarMethods)
        {
            this.registrationManager = registrationManager;
            this.socialAccountsManager = socialAccountsManager;
            this.cacheManager = cacheManager;
            this.tokenManager = tokenManager;
            this.socialLogin = socialLogin;
            this.localizeService = localizeService;
            this.userDialogs = userDialogs;
            this.channelsManager = channelsManager;
            this.connectionChannelContentManager = connectionChannelContentManager;
            this.connectionSearchManager = connectionSearchManager;
            this.connectionMusicManager = connectionMusicManager;
            this.keysManager = keysManager;
            this.downloadManagerLogic = downloadManagerLogic;
            this.networkChecker = networkChecker;
            this.premiumManager = premiumManager;
            this.premiumLogicManager = premiumLogicManager;
            this.connectionTrendingManager = connectionTrendingManager;
            this.connectionRecommendedManager = connectionRecommendedManager;
            this.auxiliarMethods = auxiliarMethods;
            // No code in this class removes this handler, so every reachability change reaches
            // OnReachabilityChanged for as long as this instance exists.
            this.networkChecker.OnReachabilityChanged += OnReachabilityChanged;
            sessionMemory = Settings.Session;
        }

        /// <summary>
        /// Restores a stored login and returns whether the user may proceed. With no stored access
        /// token it returns false. Otherwise it sets up keys, checks and possibly refreshes the
        /// token, reruns CheckAccounts and, in the end, defers to premiumLogicManager.CanLogIn(). A
        /// key setup failure or a null refreshed token forces a logout and returns false. Several
        /// paths add OnTokenRefreshed with an unguarded +=, so each such call adds one more
        /// subscription.
        /// </summary>
        public async Task<bool> IsLogged()
        {
            if (Settings.Token != null
                && Settings.Token.AccessToken != null)
            {
                // A stored session whose email is listed in ServerApiEnd.UserDevelopment turns on
                // IsTestDevelopment and rebuilds the HTTP clients before any request is made.
                // Logout turns the flag off again.
                if (Settings.Session != null && ServerApiEnd.UserDevelopment.Contains(Settings.Session.Email))
                {
                    ServerApiEnd.IsTestDevelopment = true;
                    ReconfigureApiEnds();
                }

                // SetUpKeys runs on a thread-pool thread. On a false result, cached downloads are
                // cleared and the user is logged out. canLogout is set first so that Logout runs
                // instead of being deferred.
                bool tokensSetted = await Task.Run(() =>
                     {
                         return keysManager.SetUpKeys();
                     });


                if (!tokensSetted)
                {
                    downloadManagerLogic.ClearCache();
                    canLogout = true;
                    Logout();
                    return false;
                }

                // The registration manager needs the stored token before the expiration check
                // below uses it.
                registrationManager.SetToken(Settings.Token);

                // Offline, the server check is skipped and the token counts as invalid, which
                // sends control to the else branch that works from the stored session.
                bool isTokenValid = true;
                if (!networkChecker.IsOfflineMode())
                {
                    isTokenValid =
                        await registrationManager.CheckTokenExpirationDateAndRefreshIfNecessary(false);
                }
                else
                {
                    isTokenValid = false;
                }

                if (isTokenValid)
                {
                    if (sessionMemory != null
                       && !string.IsNullOrWhiteSpace(sessionMemory.Username)
                       && networkChecker.IsOfflineMode())
                    {
                        return premiumLogicManager.CanLogIn();
                    }

                    // The refreshed token is persisted before CheckAccounts, because CheckAccounts
                    // reads Settings.Token to configure the connection managers. A null result
                    // logs the user out and returns false.
                    Token token = await tokenManager.RefreshToken(Settings.Token);
                    if (token != null)
                    {
                        Settings.Token = token;
                        await CheckAccounts();
                        tokenManager.OnTokenRefreshed += OnTokenRefreshed;
                        return premiumLogicManager.CanLogIn();
                    }
                    canLogout = true;
                    Logout();
                    return false;

                }
                else
                {
                    // Online, the device id is sent to the server. Offline with no stored
                    // username, there is nothing to resume, so it returns false without
                    // subscribing. Otherwise, for example offline with a stored username,
                    // CheckAccounts takes its offline branch and CanLogIn() decides.
                    if (!networkChecker.IsOfflineMode())
                    {
                        registrationManager.SendDevice(auxiliarMethods.GetDeviceId());
                    }
                    if (sessionMemory == null || string.IsNullOrWhiteSpace(sessionMemory.Username))
                    {
                        if (networkChecker.IsOfflineMode())
                        {
                            return false;
                        }
                    }
                    await CheckAccounts();
                    tokenManager.OnTokenRefreshed += OnTokenRefreshed;

                    return premiumLogicManager.CanLogIn();

                }
            }
            else
            {
                // No stored access token means there is nothing to restore, but OnTokenRefreshed
                // is still subscribed.
                tokenManager.OnTokenRefreshed += OnTokenRefreshed;
                return false;
            }
        }

        /// <summary>
        /// Opens the logout gate. If a logout was requested while the gate was closed, it performs
        /// it now; otherwise it only sets canLogout.
        /// </summary>
        public void EnableLogout()
        {
            canLogout = true;
            if (userIsLogginOut)
            {
                Logout();
            }
        }

        /// <summary>
        /// Signs in with a new token. A null token or a null access token returns false at once. It
        /// clears any pending logout, sets up keys, persists the token, runs CheckAccounts and
        /// registers the device. Success is judged only by whether Session ends up with a non-null
        /// Username. If the details fetch fails, CheckAccounts calls Logout, which is deferred
        /// unless the gate is open, and sessionMemory keeps its previous value.
        /// </summary>
        public async Task<bool> Loggin(Token token)
        {
            if (token == null || token.AccessToken == null)
            {
                return false;
            }
            userIsLogginOut = false;
            await Task.Run(() =>
            {
                return keysManager.SetUpKeys();
            });
            // Persisted before CheckAccounts, which hands Settings.Token to every connection
            // manager.
            Settings.Token = token;

            await CheckAccounts();

            registrationManager.SendDevice(auxiliarMethods.GetDeviceId());
            if (Session == null || Session.Username == null)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Copies the session's country code onto the connection request and links the account on
        /// the server. On success it reloads user details so identities and packages are reapplied.
        /// It returns true only when both steps succeed, and it needs a non-null Session.
        /// </summary>
        public async Task<bool> LinkAccounts(Bellalix.Models.ServerConnection.Server.SocialConnection socialConnection)
        {
            socialConnection.CountryCode = Session.CountryCode;
            bool success = await registrationManager.LinkAccounts(socialConnection);
            if (success)
            {
                bool result = await CheckUserDetails();
                return success && result;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Unlinks the account on the server, then clears local tokens whatever the server
        /// answered. Per SocialAccountsManager, only Google has an effect there, clearing the
        /// YouTube account. It then reloads user details and returns true only when the unlink and
        /// the reload both succeed.
        /// </summary>
        public async Task<bool> UnlinkAccount(SocialNetworkType socialNetwork)
        {
            bool success = await registrationManager.UnLinkAccounts(socialNetwork);
            socialAccountsManager.removeSocialTokens(socialNetwork);
            bool result = await CheckUserDetails();
            return success && result;
        }

        /// <summary>
        /// Subscribers attach through ISessionManager and are notified from Logout.
        /// </summary>
        event EventHandler ISessionManager.OnLogout
        {
            add { onLogout += value; }
            remove { onLogout -= value; }
        }

        /// <summary>
        /// With the gate open, it tears the session down in this order: non-test API ends,
        /// cancelled in-flight queries, Facebook and Google sign-out, premium and settings reset,
        /// dropped in-memory session and cache, OnLogout listeners, gate closed, and tokens
        /// cleared. With the gate closed, it only records the request for EnableLogout.
        /// </summary>
        public void Logout()
        {
            if (canLogout)
            {
                ServerApiEnd.IsTestDevelopment = false;
                ReconfigureApiEnds();

                TokenForQueriesChecker.CancelQueries();
                socialLogin.LogoutFacebook();
                socialLogin.LogoutGoogle();
                premiumLogicManager.Reset();
                Settings.ResetSettings();
                sessionMemory = null;
                cacheManager.ResetData();
                // Listeners run after settings, session and cache are cleared, so they see the
                // signed-out state. They run before the connection managers' tokens are set to
                // null below.
                onLogout?.Invoke(this, EventArgs.Empty);
                canLogout = false;
                userIsLogginOut = false;

                // Clears the token on the registration, channels, channel content, search and
                // music managers. The trending and recommended managers are not touched here.
                registrationManager.SetToken(null);
                channelsManager.SetToken(null);
                connectionChannelContentManager.SetToken(null);
                connectionSearchManager.SetToken(null);
                connectionMusicManager.SetToken(null);
            }
            else
            {
                userIsLogginOut = true;
            }
        }

        /// <summary>
        /// Requires an available network and returns false without one. When the server accepts the
        /// number, it reloads user details, then sets NewPhoneNumber on the current Session and
        /// persists that to Settings and sessionMemory. The result is true only when both the add
        /// and the reload succeed, but the number is stored locally whenever the add succeeds. A
        /// null Session throws here.
        /// </summary>
        public async Task<bool> AddPhoneNumber(string phoneNumber)
        {
            if (networkChecker.IsNetworkAvailable())
            {
                var success = await registrationManager.AddPhoneNumber(phoneNumber);

                if (success)
                {


                    bool result = await CheckUserDetails();

                    var session = Session;
                    session.NewPhoneNumber = phoneNumber;
                    Settings.Session = session;
                    sessionMemory = session;
                    return success && result;
                }
                else
                {
                    return success;
                }
            }
            return false;
        }

        /// <summary>
        /// Requires an available network. When the code is accepted, it fetches user details itself
        /// and stores the session and premium packages. Unlike CheckUserDetails, it does not apply
        /// social identities, does not call CheckPackages and does not raise OnPackagesChanged. A
        /// rejected code, a null session or a blank username gives false.
        /// </summary>
        public async Task<bool> ConfirmPhoneNumber(string code)
        {
            if (networkChecker.IsNetworkAvailable())
            {
                if (await registrationManager.ConfirmPhoneNumber(code))
                {
                    Session session = await registrationManager.GetUserDetails();

                    if (session != null && !string.IsNullOrWhiteSpace(session.Username))
                    {
                        Settings.Session = session;
                        sessionMemory = session;
                        premiumManager.SetPackages(sessionMemory.Packages);
                        return true;
                    }
                }
                return false;
            }
            return false;
        }

        /// <summary>
        /// Rebuilds the HTTP client of all seven connection managers. IsLogged and Logout call it
        /// right after changing ServerApiEnd.IsTestDevelopment.
        /// </summary>
        public void ReconfigureApiEnds()
        {
            registrationManager.InitializeHttpClient();
            channelsManager.InitializeHttpClient();
            connectionChannelContentManager.InitializeHttpClient();
            connectionSearchManager.InitializeHttpClient();
            connectionMusicManager.InitializeHttpClient();
            connectionTrendingManager.InitializeHttpClient();
            connectionRecommendedManager.InitializeHttpClient();
        }

        /// <summary>
        /// The shared refresh step. It first pushes Settings.Token to all seven connection
        /// managers. Online, it fetches user details; when the username is non-blank, it stores the
        /// session, pushes the country code to the same managers and calls SetRegion, and if
        /// premiumLogicManager allows login it applies social identities and packages. Offline, it
        /// makes no server call and reuses Settings.Session. Only an online fetch that fails or
        /// returns a blank username falls through to Logout, which still depends on canLogout.
        /// </summary>
        public async Task CheckAccounts()
        {
            registrationManager.SetToken(Settings.Token);
            channelsManager.SetToken(Settings.Token);
            connectionChannelContentManager.SetToken(Settings.Token);
            connectionSearchManager.SetToken(Settings.Token);
            connectionMusicManager.SetToken(Settings.Token);
            connectionTrendingManager.SetToken(Settings.Token);
            connectionRecommendedManager.SetToken(Settings.Token);

            if (!networkChecker.IsOfflineMode())
            {
                Session user = await registrationManager.GetUserDetails();
                if (user != null && !string.IsNullOrWhiteSpace(user.Username))
                {
                    Settings.Session = user;
                    sessionMemory = user;

                    // Session was set to user just above, so every manager receives the freshly
                    // fetched country code.
                    registrationManager.SetCountryCode(Session.CountryCode);
                    channelsManager.SetCountryCode(Session.CountryCode);
                    connectionChannelContentManager.SetCountryCode(Session.CountryCode);
                    connectionSearchManager.SetCountryCode(Session.CountryCode);
                    connectionMusicManager.SetCountryCode(Session.CountryCode);
                    connectionTrendingManager.SetCountryCode(Session.CountryCode);
                    connectionRecommendedManager.SetCountryCode(Session.CountryCode);

                    SetRegion(Settings.Session);

                    // When premium rules refuse login, the session is still stored, but identities
                    // and packages are not applied.
                    if (premiumLogicManager.CanLogIn())
                    {
                        socialAccountsManager.CheckAccounts(sessionMemory);
                        premiumManager.SetPackages(sessionMemory.Packages);
                        premiumLogicManager.CheckPackages(sessionMemory);
                    }
                    return;
                }
            }
            else
            {
                // The offline path changes neither sessionMemory nor the country codes. It only
                // reapplies packages and social identities from the persisted session.
                if (Settings.Session != null && !string.IsNullOrWhiteSpace(Settings.Session.Username))
                {
                    premiumManager.SetPackages(Settings.Session.Packages);
                    socialAccountsManager.CheckAccounts(Settings.Session);
                }
                return;
            }
            // Reached only online, when user details are missing or have a blank username.
            Logout();
        }

        /// <summary>
        /// Empty virtual hook, so a subclass can act on the freshly stored session. CheckAccounts
        /// calls it after the country codes are set.
        /// </summary>
        public virtual void SetRegion(Session session)
        {
        }

        /// <summary>
        /// Derives the account type from the username prefix: FB_ gives Facebook, TW_ gives
        /// Twitter, GO_ gives Google, and anything else gives Email. For example, a username
        /// starting with GO_ yields TypeUser Google. UserName is always FullName. A null or empty
        /// username returns a UserId with neither field set, and a null Session throws.
        /// </summary>
        public UserId GetUserId()
        {
            string users = Session.Username;
            UserId userInfo = new UserId();
            if (!string.IsNullOrEmpty(users))
            {
                if (users.StartsWith("FB_"))
                {
                    userInfo.TypeUser = "Facebook";
                    userInfo.UserName = Session.FullName;
                }
                else if (users.StartsWith("TW_"))
                {
                    userInfo.TypeUser = "Twitter";
                    userInfo.UserName = Session.FullName;
                }
                else if (users.StartsWith("GO_"))
                {
                    userInfo.TypeUser = "Google";
                    userInfo.UserName = Session.FullName;
                }
                else
                {
                    userInfo.TypeUser = "Email";
                    userInfo.UserName = Session.FullName;

                }
            }

            return userInfo;
        }

        /// <summary>
        /// Persists the refreshed token and reruns CheckAccounts without awaiting it, so the
        /// handler returns while the recheck is still in progress.
        /// </summary>
        private void OnTokenRefreshed(object sender, Token token)
        {
            Settings.Token = token;
            CheckAccounts();
        }

        /// <summary>
        /// Fetches user details. When the username is non-blank, it stores the session in Settings
        /// and sessionMemory, applies social identities and packages, and raises OnPackagesChanged,
        /// without consulting CanLogIn as CheckAccounts does. Otherwise it returns false and leaves
        /// the old session in place.
        /// </summary>
        private async Task<bool> CheckUserDetails()
        {
            Session session = await registrationManager.GetUserDetails();

            if (session != null && !string.IsNullOrWhiteSpace(session.Username))
            {
                Settings.Session = session;
                sessionMemory = session;
                socialAccountsManager.CheckAccounts(sessionMemory);
                premiumManager.SetPackages(sessionMemory.Packages);
                premiumLogicManager.CheckPackages(sessionMemory);
                onPackagesChanged?.Invoke(this, EventArgs.Empty);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Reruns CheckAccounts, without awaiting, when the network reports any reachable status.
        /// This happens only once the logout gate is open and a session with a username exists.
        /// </summary>
        private void OnReachabilityChanged(object sender, XLabs.Platform.Services.NetworkStatus networkStatus)
        {
            if (networkStatus != XLabs.Platform.Services.NetworkStatus.NotReachable
                && canLogout
                && Session != null && !string.IsNullOrWhiteSpace(Session.Username))
            {
                CheckAccounts();
            }

        }

        /// <summary>
        /// Raised by CheckUserDetails after packages are applied. Like OnLogout, it is reachable
        /// only through ISessionManager.
        /// </summary>
        event EventHandler ISessionManager.OnPackagesChanged
        {
            add { onPackagesChanged += value; }
            remove { onPackagesChanged -= value; }
        }
    }

}
