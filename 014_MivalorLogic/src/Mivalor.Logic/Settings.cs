/*
 * Keeps the app's persistent preferences in the Plugin.Settings store returned by
 * CrossSettings.Current, exposing each entry as a static property with a fixed key and a default.
 * Simple flags, strings and enums go straight through GetValueOrDefault and AddOrUpdateValue.
 * Session, Token and Position are stored as JSON text with Newtonsoft and rebuilt on every read.
 * ResetSettings wipes the store, keeps two key entries and rewrites chosen defaults through the
 * same properties, and changing DownloadWhen raises the static OnDownloadSettingsChanged event for
 * listeners.
 */
using System;
using Plugin.Settings;
using Plugin.Settings.Abstractions;
using Newtonsoft.Json;
using Bellalix.Models.Server.Users;
using Plugin.Geolocator.Abstractions;
using Bellalix.Models.Download;
using Bellalix.Models.RegionJoin;

namespace Mivalor.Logic
{
	/// <summary>
	/// This is the Settings static class that can be used in your Core solution or in any
	/// of your client applications. All settings are laid out the same exact way with getters
	/// and setters. 
	/// </summary>
	public static class Settings
	{
		/// <summary>
		/// These are the keys under which values are kept in the settings store; changing a key
		/// string makes previously saved values unreachable under the new name.
		/// </summary>
		private const string SessionKey = "session_key";
		private const string TokenKey = "token_key";
		private const string PositionKey = "position_key";
		/// <summary>
		/// This value is stored for Session, Token and Position when null is assigned, and is also
		/// their read default; their getters treat it as absent through IsNullOrWhiteSpace.
		/// </summary>
		private static readonly string SessionDefault = string.Empty;

		private const string InteractWithFacebookKey = "interact_with_facebook_key";
		private const string InteractWithTwitterKey = "interact_with_twitter";
		private const string InteractWithInstagramKey = "interact_with_instagram";
		private const string InteractWithGoogleKey = "interact_with_google";
		private const string MyChannelsTutorialKey = "my_channels_tutorial";
		private const string SearchTutorialKey = "search_tutorial";
		private const string TimelineTutorialKey = "timeline_tutorial";
		private const string VersionCacheChannelsKey = "version_cache_channels";
		private const string VideoQualityKey = "video_quality";
		private const string StreamQualityKey = "stream_quality";
		private const string DownloadWhenKey = "download_when";
		private const string DownloadQualityKey = "download_quality";

		private const string ShowTextTutorialMyChannelsKey = "tutorial_header_text_my_channels";
		private const string ShowTextTutorialFavoritesKey = "tutorial_header_text_favorites";


		private const string ShowDialogTutorialFavoritesKey = "tutorial_dialog_favorites";
		private const string ShowDialogTutorialDiscoveryKey = "tutorial_dialog_discovery";


		/// <summary>
		/// This key is separate from TimelineTutorialKey above, so ShowTimelineTutorial and
		/// ShowTimelineTutorials are independent flags.
		/// </summary>
		private const string ShowTimelineTutorialKey = "tutorial_Timeline_Tutorial";
		private const string ShowDiscoveryMusicKey = "tutorial_Discovery_MusicKey";

		private const string InfluenceJoinKey = "influence_key";

		/// <summary>
		/// These defaults are used both by the getters when a key is missing and by ResetSettings.
		/// </summary>
		private const bool InteractWithSocialNetworksDefault = false;
		private const bool TutorialDefault = true;

		/// <summary>
		/// This is the backing delegate for OnDownloadSettingsChanged; because it is static,
		/// subscribers stay attached until they unsubscribe.
		/// </summary>
		private static EventHandler onDownloadSettingsChanged;

		/// <summary>
		/// The store is fetched from CrossSettings.Current on each access rather than held in a
		/// field.
		/// </summary>
		public static ISettings AppSettings
		{
			get
			{
				return CrossSettings.Current;
			}
		}

		/// <summary>
		/// Clears the whole store but carries over the values under "public_key" and "private_key"
		/// by reading them first and writing them back after Clear; reordering these steps would
		/// lose them.
		/// </summary>
		public static void ResetSettings()
		{
			var publicKey = AppSettings.GetValueOrDefault<string>("public_key", string.Empty);
			var privateKey = AppSettings.GetValueOrDefault<string>("private_key", string.Empty);
			AppSettings.Clear ();
			AppSettings.AddOrUpdateValue<string> ("public_key", publicKey);
			AppSettings.AddOrUpdateValue<string> ("private_key", privateKey);

			//default values
			DownloadWhen = DownloadWhen.WiFiOrCellular;
			// DownloadWhen was just set through its property, which raises
			// OnDownloadSettingsChanged; at that moment DownloadQuality is already cleared, so its
			// getter returns the default Normal. This assignment raises no event.
			DownloadQuality = DownloadQuality.Normal;
			StreamQuality = string.Empty;
			VideosQuality = string.Empty;

			InteractWithGoogle = InteractWithSocialNetworksDefault;
			InteractWithTwitter = InteractWithSocialNetworksDefault;
			InteractWithFacebook = InteractWithSocialNetworksDefault;
			InteractWithInstagram = InteractWithSocialNetworksDefault;

			ShowMyChannelsTutorial = TutorialDefault;
			ShowSearchTutorial = TutorialDefault;
			ShowTimelineTutorial = TutorialDefault;


			// Only the entries above are rewritten. ShowDialogTutorial flags, ShowDiscoveryMusic,
			// ShowTimelineTutorials, InfluenceRegion, VersionCacheChannels, Session, Token and
			// Position stay cleared and read back as their getter defaults, for example Session as
			// null and Position as a new Position.
			ShowTextTutorialMyChannels = TutorialDefault;
			ShowTextTutorialFavorites = TutorialDefault;
		}



		#region Setting Constants

		/// <summary>
		/// The session is stored as a JSON string; each get deserializes a new object, so changes
		/// to the returned Session persist only when it is assigned back.
		/// </summary>
		public static Session Session
		{
			get 
			{
				var jsonSession = AppSettings.GetValueOrDefault<string> (SessionKey, SessionDefault);
				if (!string.IsNullOrWhiteSpace (jsonSession)) 
				{
					return JsonConvert.DeserializeObject<Session> (jsonSession);
				}
				return null;
			}
			set 
			{
				// Assigning null writes the empty default instead of removing the key, so the
				// getter then returns null.
				if (value != null) 
				{
					var sessionJsonString = JsonConvert.SerializeObject(value);
					AppSettings.AddOrUpdateValue<string>(SessionKey,sessionJsonString);
				}
				else
					AppSettings.AddOrUpdateValue<string>(SessionKey, SessionDefault);
			}
		}

		/// <summary>
		/// This uses the same JSON round trip as Session under its own key; stored text that is not
		/// valid JSON makes JsonConvert throw from this getter.
		/// </summary>
		public static Token Token
		{
			get 
			{
				var jsonToken = AppSettings.GetValueOrDefault<string> (TokenKey, SessionDefault);
				if (!string.IsNullOrWhiteSpace (jsonToken)) 
				{
					return JsonConvert.DeserializeObject<Token> (jsonToken);
				}
				return null;
			}
			set 
			{
				if (value != null) 
				{
					var tokenJsonString = JsonConvert.SerializeObject(value);
					AppSettings.AddOrUpdateValue<string>(TokenKey,tokenJsonString);
				}
				else
					AppSettings.AddOrUpdateValue<string>(TokenKey, SessionDefault);
			}
		}

		/// <summary>
		/// Unlike Session and Token, a missing value yields a new Position rather than null, so
		/// callers can read it without a null check.
		/// </summary>
		public static Position Position
		{
			get 
			{
				var jsonPosition = AppSettings.GetValueOrDefault<string> (PositionKey, SessionDefault);
				if (!string.IsNullOrWhiteSpace (jsonPosition)) 
				{
					return JsonConvert.DeserializeObject<Position>(jsonPosition);
				}
				return new Position();
			}
			set 
			{
				if (value != null) 
				{
					var positionJsonString = JsonConvert.SerializeObject(value);
					AppSettings.AddOrUpdateValue<string>(PositionKey,positionJsonString);
				}
				else
					AppSettings.AddOrUpdateValue<string>(PositionKey, SessionDefault);
			}
		}

		/// <summary>
		/// The social network flags read false until a value is stored.
		/// </summary>
		public static bool InteractWithFacebook 
		{
			get 
			{ 
				return AppSettings.GetValueOrDefault<bool>(InteractWithFacebookKey, InteractWithSocialNetworksDefault); 
			}
			set 
			{ 
				AppSettings.AddOrUpdateValue<bool>(InteractWithFacebookKey, value);
			}
		}

		public static bool InteractWithTwitter 
		{
			get 
			{ 
				return AppSettings.GetValueOrDefault<bool>(InteractWithTwitterKey, InteractWithSocialNetworksDefault); 
			}
			set 
			{ 
				AppSettings.AddOrUpdateValue<bool>(InteractWithTwitterKey, value);
			}
		}

		public static bool InteractWithInstagram 
		{
			get 
			{ 
				return AppSettings.GetValueOrDefault<bool>(InteractWithInstagramKey, InteractWithSocialNetworksDefault); 
			}
			set 
			{ 
				AppSettings.AddOrUpdateValue<bool>(InteractWithInstagramKey, value);
			}
		}

		/// <summary>
		/// Reads InfluenceJoin.None when nothing is stored.
		/// </summary>
		public static InfluenceJoin InfluenceRegion 
		{
			get 
			{ 
				return AppSettings.GetValueOrDefault<InfluenceJoin>(InfluenceJoinKey, InfluenceJoin.None); 
			}
			set 
			{ 
				AppSettings.AddOrUpdateValue<InfluenceJoin>(InfluenceJoinKey, value);
			}
		}

		public static bool InteractWithGoogle 
		{
			get 
			{ 
				return AppSettings.GetValueOrDefault<bool>(InteractWithGoogleKey, InteractWithSocialNetworksDefault); 
			}
			set 
			{ 
				AppSettings.AddOrUpdateValue<bool>(InteractWithGoogleKey, value);
			}
		}

		/// <summary>
		/// The tutorial flags read true until a value is stored.
		/// </summary>
		public static bool ShowMyChannelsTutorial 
		{
			get 
			{ 
				return AppSettings.GetValueOrDefault<bool>(MyChannelsTutorialKey, TutorialDefault); 
			}
			set 
			{ 
				AppSettings.AddOrUpdateValue<bool>(MyChannelsTutorialKey, value);
			}
		}

		public static bool ShowSearchTutorial 
		{
			get 
			{ 
				return AppSettings.GetValueOrDefault<bool>(SearchTutorialKey, TutorialDefault); 
			}
			set 
			{ 
				AppSettings.AddOrUpdateValue<bool>(SearchTutorialKey, value);
			}
		}

		public static bool ShowTimelineTutorial 
		{
			get 
			{ 
				return AppSettings.GetValueOrDefault<bool>(TimelineTutorialKey, TutorialDefault); 
			}
			set 
			{ 
				AppSettings.AddOrUpdateValue<bool>(TimelineTutorialKey, value);
			}
		}

		public static string VersionCacheChannels
		{
			get 
			{ 
				return AppSettings.GetValueOrDefault<string>(VersionCacheChannelsKey, string.Empty); 
			}
			set 
			{ 
				AppSettings.AddOrUpdateValue<string>(VersionCacheChannelsKey, value);
			}
		}


		/// <summary>
		/// The quality strings default to empty, and ResetSettings writes empty explicitly.
		/// </summary>
		public static string VideosQuality 
		{
			get 
			{ 
				return AppSettings.GetValueOrDefault<string>(VideoQualityKey, string.Empty); 
			}
			set 
			{ 
				AppSettings.AddOrUpdateValue<string>(VideoQualityKey,value);
			}
		}

		public static string StreamQuality 
		{
			get 
			{ 
				return AppSettings.GetValueOrDefault<string>(StreamQualityKey, string.Empty); 
			}
			set 
			{ 
				AppSettings.AddOrUpdateValue<string> (StreamQualityKey,value);
			}
		}

		public static bool ShowTextTutorialMyChannels
		{
			get 
			{ 
				return AppSettings.GetValueOrDefault<bool>(ShowTextTutorialMyChannelsKey, TutorialDefault); 
			}
			set 
			{ 
				AppSettings.AddOrUpdateValue<bool>(ShowTextTutorialMyChannelsKey, value);
			}
		}

		public static bool ShowTextTutorialFavorites
		{
			get 
			{ 
				return AppSettings.GetValueOrDefault<bool>(ShowTextTutorialFavoritesKey, TutorialDefault); 
			}
			set 
			{ 
				AppSettings.AddOrUpdateValue<bool>(ShowTextTutorialFavoritesKey, value);
			}
		}

		public static bool ShowDialogTutorialDiscovery
		{
			get 
			{ 
				return AppSettings.GetValueOrDefault<bool>(ShowDialogTutorialDiscoveryKey, TutorialDefault); 
			}
			set 
			{ 
				AppSettings.AddOrUpdateValue<bool>(ShowDialogTutorialDiscoveryKey, value);
			}
		}

		public static bool ShowDialogTutorialFavorites
		{
			get 
			{ 
				return AppSettings.GetValueOrDefault<bool>(ShowDialogTutorialFavoritesKey, TutorialDefault); 
			}
			set 
			{ 
				AppSettings.AddOrUpdateValue<bool>(ShowDialogTutorialFavoritesKey, value);
			}
		}
			

		public static bool ShowDiscoveryMusic
		{
			get 
			{ 
				return AppSettings.GetValueOrDefault<bool>(ShowDiscoveryMusicKey, TutorialDefault); 
			}
			set 
			{ 
				AppSettings.AddOrUpdateValue<bool>(ShowDiscoveryMusicKey, value);
			}
		}

		public static bool ShowTimelineTutorials
		{
			get 
			{ 
				return AppSettings.GetValueOrDefault<bool>(ShowTimelineTutorialKey, TutorialDefault); 
			}
			set 
			{ 
				AppSettings.AddOrUpdateValue<bool>(ShowTimelineTutorialKey, value);
			}
		}

		/// <summary>
		/// The explicit accessors only forward to the static delegate; the DownloadWhen setter is
		/// the only place that raises it.
		/// </summary>
		public static event EventHandler OnDownloadSettingsChanged
		{
			add 
			{
				onDownloadSettingsChanged += value;
			}
			remove 
			{
				onDownloadSettingsChanged -= value;
			}

		}

		/// <summary>
		/// Unlike DownloadWhen, storing a new quality notifies no subscribers.
		/// </summary>
		public static DownloadQuality DownloadQuality
		{
			get
			{
				return AppSettings.GetValueOrDefault<DownloadQuality>(DownloadQualityKey, DownloadQuality.Normal); 
			}
			set
			{
				AppSettings.AddOrUpdateValue<DownloadQuality> (DownloadQualityKey, value);

			}
		}
		public static DownloadWhen DownloadWhen
		{
			get
			{
				return AppSettings.GetValueOrDefault<DownloadWhen> (DownloadWhenKey, DownloadWhen.WiFiOrCellular); 
			}
			set
			{
				AppSettings.AddOrUpdateValue<DownloadWhen> (DownloadWhenKey, value);
				// The event is raised after the value is stored, so handlers reading DownloadWhen
				// see the new value; the sender is null. Assigning the same value again still
				// raises it.
				onDownloadSettingsChanged?.Invoke (null, EventArgs.Empty);

			}
		}
		#endregion 
	}
}
