/*
 * Drives the screen that creates a new channel, creates a playlist around a chosen track, or edits
 * an existing channel, depending on what was passed in before the user saves. Load(string, string)
 * sets trackId for track mode, and Load(Channel, ...) sets channel for edit mode; with neither,
 * saving creates a new channel. The view raises events for image picking, color choice, feed
 * linking and saving, and the handlers collect state in avatarImage, currentColor and
 * listSocialNetwork. OnCreateChannel hands that state to the matching manager, refreshes the
 * cached channel through UpdateCachedChannel, and pops the back stack.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.Content;
using Android.Graphics;
using System.Timers;
using Bellalix.Models;
using Bellalix.Models.Channels;
using Bellalix.Models.ModelClient;
using Bellalix.Models.Views;
using Bellalix.Utils.Tools;
using Bellalix.Utils.AppMessage;
using Bellalix.Services.MediaServices;
using Bellalix.Models.Server.Channels;
using Bellalix.Models.ServerConnection.Server;
using Bellalix.ServerConnection.Managers;
using Mivalor.ViewControllers.SearchFeeds;
using Mivalor.ViewControllers.MyChannels;
using Mivalor.Logic.DataLogic;
using Mivalor.Logic.DataLogic.ChannelContentLogic;
using Mivalor.Logic.OnBoarding;
using Mivalor.Logic.Music;
using Mivalor.Logic.Factories;
using Mivalor.ViewControllers.PhoneNumber;
using XLabs.Ioc;
using Mivalor.Logic.SessionLogic;
using Mivalor.Droid.CustomControls.Helpers;
using Mivalor.Droid.Views.Adapters.MyChannels;
using Mivalor.Droid.Views.Adapters.CreateEditChannel;
using Mivalor.Droid.ViewControllers.TimelineView;
using Mivalor.Droid.ViewControllers.SearchFeeds;
using Mivalor.Droid.Views.TimelineView;
using Mivalor.Logic.DataLogic.ChannelLogic;
using Android.Support.V7.Widget;
using Android.Support.V4.App;
using Android.Views;
using Android.OS;
using Android.App;
using Android.Provider;
using Android.Net;
using Android.Media;
using Uri = Android.Net.Uri;

namespace Mivalor.Droid.ViewControllers.MyChannels
{
	/// <summary>
	/// Holds the edit state for one create or edit session, and sends it to the channel, music and
	/// cache managers when the user saves.
	/// </summary>
	public class CreateChannelMyChannelViewController : AnimationFragmentController, ICreateChannelMyChannelsViewController
	{
		#region Variables

		private readonly ICreateChannelManager createChannelManager;
		private readonly ILocalize localizeService;
		private CreateChannelMyChannelView createChannelView;
		private bool validationTermsChecked;
		/// <summary>
		/// Null until the user picks an image in ImageLoaded. While null, no new avatar goes to the
		/// managers, and in track mode imageUrl is used as the playlist image instead.
		/// </summary>
		private MediaItem avatarImage;
		private IImageEditor<Bitmap> imageEditor;
		/// <summary>
		/// Null until a color is tapped in the grid. Edit mode then falls back to channel.Color,
		/// while create and track modes pass it on as null.
		/// </summary>
		private string currentColor;
		private readonly IFeedYourChannelManager feedYourChannelManager;
		private readonly ISocialLogin socialLogin;
		private readonly IUserDialogs userDialogs;
		private System.Timers.Timer deleteFragmentTimer;
		/// <summary>
		/// The working list of feeds attached to the channel. It is rebuilt in OnCreateView, seeded
		/// from the edited channel in OnViewCreated, capped at six entries by
		/// ReloadViewWithNewFeed, and sent to the managers on save.
		/// </summary>
		private List<SocialNetwork> listSocialNetwork;
		private IChannelContentUploader channelContentUploader;
		private ICacheLogicManager cacheManager;
		private readonly IConnectionChannelsManager connectionChannelsManager;
		private ISessionManager sessionManager;
		private IDataManager dataManager;
		/// <summary>
		/// A non-null value puts the screen in edit mode, unless trackId is also set, because the
		/// track branch is checked first.
		/// </summary>
		private Channel channel = null;
		private readonly ICustomizeChannelManager customizeChannelManager;
		/// <summary>
		/// When non-empty, saving creates a playlist and adds this track to it, whether or not a
		/// channel was loaded.
		/// </summary>
		private string trackId;
		private string imageUrl;
		private IMusicManager musicManager;
		private IParseXmlColor parseXmlColor;
		private IUpdateManager updateManager;
		private readonly INetworkChecker networkChecker;
		/// <summary>
		/// Optional screen that gets LoadEdit and OnResume after an edit is saved, so it shows the
		/// new values.
		/// </summary>
		private TimeLineViewController timeLineViewController;

		#endregion

		#region Constructor

		public CreateChannelMyChannelViewController(ICreateChannelManager createChannelManager, ILocalize localizeService,
			IUserDialogs userDialogs, IImageEditor<Bitmap> imageEditor, IFeedYourChannelManager feedYourChannelManager, ISocialLogin socialLogin,
			IChannelContentUploader channelContentUploader, ICacheLogicManager cacheManager,
			IConnectionChannelsManager connectionChannelsManager, ISessionManager sessionManager, IDataManager dataManager,
			ICustomizeChannelManager customizeChannelManager, IMusicManager musicManager, IParseXmlColor parseXmlColor, 
			IUpdateManager updateManager, INetworkChecker networkChecker)
		{
			this.imageEditor = imageEditor;
			this.feedYourChannelManager = feedYourChannelManager;
			this.socialLogin = socialLogin;
			this.userDialogs = userDialogs;
			this.createChannelManager = createChannelManager;
			this.localizeService = localizeService;
			this.channelContentUploader = channelContentUploader;
			this.cacheManager = cacheManager;
			this.connectionChannelsManager = connectionChannelsManager;
			this.sessionManager = sessionManager;
			this.dataManager = dataManager;
			this.customizeChannelManager = customizeChannelManager;
			this.musicManager = musicManager;
			this.parseXmlColor = parseXmlColor;
			this.updateManager = updateManager;
			this.networkChecker = networkChecker;
		}
		#endregion

		#region View Lifecycle

		public override Android.Views.View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			// attachToRoot is false because the fragment returns the view and the framework
			// attaches it.
			var view = inflater.Inflate(Resource.Layout.CreateChannelMyChannels, container, false);
			createChannelView = new CreateChannelMyChannelView(view);
			createChannelView.OnBackPress += OnBackButton;
			createChannelView.OnCheckBoxPressed += OnCheckBoxPressed;
			createChannelView.OnChannelImagePressed += OnChannelImagePressed;
			createChannelView.OnAddFacebookPressed += FacebookLink;
			createChannelView.OnAddTwitterPressed += TwitterLink;
			createChannelView.OnAddInstagramPressed += InstagramLink;
			createChannelView.OnAddYoutubePressed += YoutubeLink;
			// The remove buttons do nothing here; feeds are removed through OnDeleteSocial, which
			// OnViewCreated wires up.
			createChannelView.OnRemoveFacebookPressed += (sender, e) => { return; };
			createChannelView.OnRemoveTwitterPressed += (sender, e) => { return; };
			createChannelView.OnRemoveInstagramPressed += (sender, e) => { return; };
			createChannelView.OnRemoveYoutubePressed += (sender, e) => { return; };
			createChannelView.OnCreateChannel += OnCreateChannel;
			// A new list per view instance; OnViewCreated fills it again from channel, so feeds
			// added earlier in an unsaved session are not kept.
			listSocialNetwork = new List<SocialNetwork>();
			// channel may still be null here, which is the case when creating rather than editing.
			createChannelView.Load(channel);
			return view;
		}

		public override void OnViewCreated(View view, Bundle savedInstanceState)
		{
			base.OnViewCreated(view, savedInstanceState);
			// Seven color swatches per row.
			GridLayoutManager glm = new GridLayoutManager(Activity, 7);
			var colorAdapter = new CreateChannelColorAdapter();
			// Keeps the tapped color string and moves the view's selection marker; the track
			// branch later passes this value through ColorHexToName.
			colorAdapter.OnColorSelected += (string color, int position) => { currentColor = color; createChannelView.UpdateColor(currentColor, position); };
			// Removing the handler before adding it keeps one subscription if OnViewCreated runs
			// again against the same view object.
			createChannelView.OnDeleteChannel -= DeleteChannel;
			createChannelView.OnDeleteChannel += DeleteChannel;
			// The grid marks ColorList[0] as selected, but currentColor is not set here, so it
			// stays null until the user taps a color.
			createChannelView.SetRecyclerViewAdapter(glm, colorAdapter, ColorsFactory.ColorList[0]);
			createChannelView.ShowConnectedFeeds(new List<Feed>());
			// Create-mode texts are set first; the edit branch below replaces them when a channel
			// was loaded.
			createChannelView.EditPageTitle(localizeService.GetString("GetStartCreateChannelButton"));
			createChannelView.EditButtonText(localizeService.GetString("GetStartCreateChannelButton"));
			if (channel != null)
			{
				if (channel.SocialNetworks.Any())
				{
					// Copies the channel's existing feeds so that they can be removed or added to
					// before saving.
					listSocialNetwork.AddRange(channel.SocialNetworks);
				}
				ReloadView();
				createChannelView.EditPageTitle(localizeService.GetString("EditPlayListTitle"));
				createChannelView.EditButtonText(localizeService.GetString("SaveChangesText"));
				createChannelView.SetChannelName(channel.Name);
				createChannelView.SetDeleteButton();
			}
			createChannelView.OnDeleteSocial -= DeleteSocial;
			createChannelView.OnDeleteSocial += DeleteSocial;
		}

		/// <summary>
		/// Switches saving into track mode. Call it before the user saves; imageUrl is only used
		/// when no avatar is picked.
		/// </summary>
		public void Load(string trackId, string imageUrl)
		{
			this.trackId = trackId;
			this.imageUrl = imageUrl;
		}

		/// <summary>
		/// Switches to edit mode. If the view already exists it reloads at once; otherwise
		/// OnCreateView later passes channel to the view.
		/// </summary>
		public void Load(Channel channel, TimeLineViewController timeLineViewController = null)
		{
			this.channel = channel;
			this.timeLineViewController = timeLineViewController;
			if (createChannelView != null)
			{
				createChannelView.Load(channel);
			}
		}

		/// <summary>
		/// Removes the feed at the tapped position. That position must match the index in
		/// listSocialNetwork, because ReloadView renders the list in that order. The change is only
		/// local until save, yet it is still refused while offline.
		/// </summary>
		private void DeleteSocial(object sender, int position)
		{
			if (networkChecker.IsOfflineMode())
			{
				userDialogs.Alert(localizeService.GetString("NoNetwork"));
				return;
			}
			DroidApplication.currentActivity.RunOnUiThread(() =>
			{
				createChannelView.SetProgressBarVisibility(ViewStates.Visible);
			});
			// Throws ArgumentOutOfRangeException if the position is outside the list.
			listSocialNetwork.RemoveAt(position);
			ReloadView();
			DroidApplication.currentActivity.RunOnUiThread(() =>
			{
				createChannelView.SetProgressBarVisibility(ViewStates.Gone);
			});
		}

		private void DeleteChannel(object sender, EventArgs e)
		{
			if (networkChecker.IsOfflineMode())
			{
				userDialogs.Alert(localizeService.GetString("NoNetwork"));
				return;
			}
			// Only asks for confirmation; the deletion runs in OnConfirmDeleteChannel once the
			// user accepts.
			userDialogs.AlertWithCancel(Resolver.Resolve<ILocalize>().GetString("DeleteChannel"), string.Empty, string.Empty,
						string.Empty, OnConfirmDeleteChannel, null);
		}

		/// <summary>
		/// Deletes the channel whose Id is in DroidApplication.CurrentChannel, not the channel
		/// field. It then pops two back-stack entries and raises the my-channels update.
		/// </summary>
		private async void OnConfirmDeleteChannel()
		{
			DroidApplication.currentActivity.RunOnUiThread(() =>
			{
				createChannelView.SetProgressBarVisibility(ViewStates.Visible);
			});
			await this.dataManager.DeleteChannel(DroidApplication.CurrentChannel.Id);
			DroidApplication.currentActivity.RunOnUiThread(() =>
			{
				createChannelView.SetProgressBarVisibility(ViewStates.Gone);
			});
			// Each PopBackStack removes one entry, so these two calls together remove two screens.
			DroidApplication.currentActivity.RunOnUiThread(() =>
			{
				((FragmentActivity)DroidApplication.currentActivity).SupportFragmentManager.PopBackStack();
			});
			DroidApplication.currentActivity.RunOnUiThread(() =>
			{
				((FragmentActivity)DroidApplication.currentActivity).SupportFragmentManager.PopBackStack();
			});
			(updateManager as UpdateManager).UpdateMyChannelsEvent();
		}

		private void OnBackButton(object sender, EventArgs e)
		{
			DroidApplication.currentActivity.OnBackPressed();
		}

		/// <summary>
		/// Records the checkbox state. Checking it also adds the terms page on top of the
		/// MainPageDroid container with back-stack support, so Back returns here; unchecking only
		/// records the state.
		/// </summary>
		private void OnCheckBoxPressed(object sender, bool isChecked)
		{
			validationTermsChecked = isChecked;
			if (isChecked)
			{
				var termsOfService = new WebFragment(string.Empty, true);
				((FragmentActivity)DroidApplication.currentActivity).SupportFragmentManager.BeginTransaction().Add(Resource.Id.MainPageDroid, termsOfService).AddToBackStack(null).CommitAllowingStateLoss();
			}
		}

		#endregion

		#region SelectImage

		/// <summary>
		/// Subscribes before the chooser starts so the activity can hand the picked Intent to
		/// ImageLoaded; request code 0 is used.
		/// </summary>
		private void OnChannelImagePressed(object sender, EventArgs e)
		{
			((MainActivity)DroidApplication.currentActivity).OnUpdateImageProfile += ImageLoaded;

			var intent = new Intent();
			intent.SetType("image/*");
			intent.SetAction(Intent.ActionGetContent);
			StartActivityForResult(
				Intent.CreateChooser(intent, ""),
			0);
		}

		/// <summary>
		/// Unsubscribes first, so each pick is handled once, then builds the avatar on the UI
		/// thread.
		/// </summary>
		private void ImageLoaded(object sender, Intent data)
		{
			((MainActivity)DroidApplication.currentActivity).OnUpdateImageProfile -= ImageLoaded;
			DroidApplication.currentActivity.RunOnUiThread(() =>
			{
				string path = GetFilePath(DroidApplication.currentActivity, data.Data);
				// Without a file path the EXIF data cannot be read, and the image is treated as
				// upright.
				int orientation = path == null ? (int)Android.Media.Orientation.Normal : new ExifInterface(path).GetAttributeInt(ExifInterface.TagOrientation, (int)Android.Media.Orientation.Normal);
				var matrix = new Matrix();
				// EXIF orientation 6 needs a 90 degree turn, 3 needs 180 and 8 needs 270; other
				// values leave the matrix as identity.
				if (orientation == 6)
				{
					matrix.PostRotate(90);
				}
				else if (orientation == 3)
				{
					matrix.PostRotate(180);
				}
				else if (orientation == 8)
				{
					matrix.PostRotate(270);
				}
				// The pixels are read from the content URI; the file path only serves the EXIF
				// lookup above.
				Bitmap bitmap = MediaStore.Images.Media.GetBitmap(DroidApplication.currentActivity.ContentResolver, data.Data);
				// Applies the rotation with filtering; for example, a 4000x3000 photo with
				// orientation 6 becomes 3000x4000.
				bitmap = Bitmap.CreateBitmap(bitmap, 0, 0, bitmap.Width, bitmap.Height, matrix, true);

				// The full-size rotated bitmap becomes the avatar to upload, while only a 320x320
				// scaled copy goes to the view.
				avatarImage = imageEditor.Create(bitmap, false);
				avatarImage.ProfileType = ProfileContentType.Avatar;
				avatarImage.IsFromLibrary = true;
				createChannelView.UpdateAvatar(imageEditor.Scale(bitmap, 320, 320));
			});
		}

		/// <summary>
		/// Turns a picked Uri into a filesystem path for ExifInterface, or null when it cannot. On
		/// API 19 and later, document URIs are resolved by provider authority first; content URIs
		/// are then looked up through the _data column, and file URIs return their path.
		/// </summary>
		private string GetFilePath(Context context, Uri uri)
		{
			string selection = null;
			string[] selectionArgs = null;
			if (Build.VERSION.SdkInt >= BuildVersionCodes.Kitkat && DocumentsContract.IsDocumentUri(DroidApplication.currentActivity.ApplicationContext, uri))
			{
				if (isExternalStorageDocument(uri))
				{
					// Document ids look like "primary:DCIM/a.jpg"; only the part after the colon
					// is appended to the external storage directory.
					string[] split = DocumentsContract.GetDocumentId(uri).Split(':');
					return Android.OS.Environment.ExternalStorageDirectory + "/" + split[1];
				}
				else if (isDownloadsDocument(uri))
				{
					string id = DocumentsContract.GetDocumentId(uri);
					long numericId;
					// A non-numeric download id cannot be turned into a content URI, so no path is
					// returned.
					if (!long.TryParse(id, out numericId))
					{
						return null;
					}
					uri = ContentUris.WithAppendedId(Uri.Parse("content://downloads/public_downloads"), numericId);

				}
				else if (isMediaDocument(uri))
				{
					// For example, "image:42" queries the external images table with _id=? and
					// argument "42".
					string[] split = DocumentsContract.GetDocumentId(uri).Split(':');
					string type = split[0];
					if ("image".Equals(type))
					{
						uri = MediaStore.Images.Media.ExternalContentUri;
					}
					else if ("video".Equals(type))
					{
						uri = MediaStore.Video.Media.ExternalContentUri;
					}
					else if ("audio".Equals(type))
					{
						uri = MediaStore.Audio.Media.ExternalContentUri;
					}

					selection = "_id=?";
					selectionArgs = new string[] { split[1] };
				}
			}


			// Any failure in the query, such as a missing _data column, is printed and ends in a
			// null return.
			if ("content".Equals(uri.Scheme, StringComparison.OrdinalIgnoreCase))
			{
				string[] projection = { MediaStore.Images.Media.InterfaceConsts.Data };
				Android.Database.ICursor cursor = null;
				try
				{
					cursor = context.ContentResolver.Query(uri, projection, selection, selectionArgs, null);
					int column_index = cursor.GetColumnIndexOrThrow(MediaStore.Images.Media.InterfaceConsts.Data);
					if (cursor.MoveToFirst())
					{
						return cursor.GetString(column_index);
					}
				}
				catch (Exception e)
				{
					System.Console.Write(e.Message);
				}
			}
			else if ("file".Equals(uri.Scheme, StringComparison.OrdinalIgnoreCase))
			{
				// File URIs already carry the filesystem path.
				return uri.Path;
			}

			return null;
		}

		private bool isExternalStorageDocument(Uri uri)
		{
			// Storage Access Framework authority for files on external storage.
			return "com.android.externalstorage.documents".Equals(uri.Authority);
		}

		private bool isDownloadsDocument(Uri uri)
		{
			return "com.android.providers.downloads.documents".Equals(uri.Authority);
		}

		private bool isMediaDocument(Uri uri)
		{
			return "com.android.providers.media.documents".Equals(uri.Authority);
		}

		#endregion

		#region AddSocialNetwork Links

		/// <summary>
		/// Opens the Facebook feed search, but only when the session has an identity with provider
		/// "Facebook"; otherwise it asks the user to link that account. A tapped feed comes back
		/// through OnTapFeed into ReloadViewWithNewFeed.
		/// </summary>
		void FacebookLink(object sender, EventArgs e)
		{
			if (networkChecker.IsOfflineMode())
			{
				userDialogs.Alert(localizeService.GetString("NoNetwork"));
				return;
			}
			if (sessionManager.Session.Identities.Any((Bellalix.Models.Server.Users.Identity d) => d.Provider == "Facebook"))
			{
				ISearchFeedsViewController searchFeeds = Resolver.Resolve<ISearchFeedsViewController>();
				((SearchFeedsViewController)searchFeeds).Load(SocialNetworkType.Facebook);
				((SearchFeedsViewController)searchFeeds).OnTapFeed += ReloadViewWithNewFeed;
				DroidApplication.OpenFragmentTimeLine((Android.Support.V4.App.Fragment)searchFeeds);
			}
			else
			{
				userDialogs.Alert(string.Format(Resolver.Resolve<ILocalize>().GetString("MustLinkAccount"), "Facebook"), string.Empty, string.Empty);
			}

		}

		/// <summary>
		/// Same flow as FacebookLink, for Twitter.
		/// </summary>
		void TwitterLink(object sender, EventArgs e)
		{
			if (networkChecker.IsOfflineMode())
			{
				userDialogs.Alert(localizeService.GetString("NoNetwork"));
				return;
			}
			if (sessionManager.Session.Identities.Any((Bellalix.Models.Server.Users.Identity d) => d.Provider == "Twitter"))
			{
				ISearchFeedsViewController searchFeeds = Resolver.Resolve<ISearchFeedsViewController>();
				((SearchFeedsViewController)searchFeeds).Load(SocialNetworkType.Twitter);
				DroidApplication.OpenFragmentTimeLine((Android.Support.V4.App.Fragment)searchFeeds);
				((SearchFeedsViewController)searchFeeds).OnTapFeed += ReloadViewWithNewFeed;
			}
			else
			{
				userDialogs.Alert(string.Format(Resolver.Resolve<ILocalize>().GetString("MustLinkAccount"), "Twitter"), string.Empty, string.Empty);
			}
		}

		/// <summary>
		/// Same flow as FacebookLink, for Instagram.
		/// </summary>
		void InstagramLink(object sender, EventArgs e)
		{
			if (networkChecker.IsOfflineMode())
			{
				userDialogs.Alert(localizeService.GetString("NoNetwork"));
				return;
			}
			if (sessionManager.Session.Identities.Any((Bellalix.Models.Server.Users.Identity d) => d.Provider == "Instagram"))
			{
				ISearchFeedsViewController searchFeeds = Resolver.Resolve<ISearchFeedsViewController>();
				((SearchFeedsViewController)searchFeeds).Load(SocialNetworkType.Instagram);
				DroidApplication.OpenFragmentTimeLine((Android.Support.V4.App.Fragment)searchFeeds);
				((SearchFeedsViewController)searchFeeds).OnTapFeed += ReloadViewWithNewFeed;
			}
			else
			{
				userDialogs.Alert(string.Format(Resolver.Resolve<ILocalize>().GetString("MustLinkAccount"), "Instagram"), string.Empty, string.Empty);
			}
		}


		/// <summary>
		/// Reads the feed picked in the search screen from DroidApplication.feed and appends it as
		/// a SocialNetwork. A seventh feed is refused, and so is an entry whose Name, Type and Id
		/// all match one already listed. The shared feed is cleared in both cases, so a later event
		/// cannot add it again.
		/// </summary>
		private void ReloadViewWithNewFeed(object sender, EventArgs e)
		{
			if (DroidApplication.feed != null)
			{
				// Count below 6 allows at most six feeds; with six already present, the
				// LimitationFeeds alert is shown instead.
				if (listSocialNetwork.Count < 6)
				{
					SocialNetwork socialNetwork = new SocialNetwork();
					socialNetwork.Id = DroidApplication.feed.Id;
					socialNetwork.Name = DroidApplication.feed.UserName;
					// A feed type matching none of the four cases leaves Type at its default
					// value.
					if (DroidApplication.feed.SocialNetwork == SocialNetworkType.Facebook)
					{
						socialNetwork.Type = SocialNetworkTypes.Facebook;
					}
					else if (DroidApplication.feed.SocialNetwork == SocialNetworkType.Twitter)
					{
						socialNetwork.Type = SocialNetworkTypes.Twitter;
					}
					else if (DroidApplication.feed.SocialNetwork == SocialNetworkType.Instagram)
					{
						socialNetwork.Type = SocialNetworkTypes.Instagram;
					}
					else if (DroidApplication.feed.SocialNetwork == SocialNetworkType.Youtube)
					{
						socialNetwork.Type = SocialNetworkTypes.YouTube;
					}
					socialNetwork.Image = DroidApplication.feed.Image;
					if (!listSocialNetwork.Any(d => (d.Name == socialNetwork.Name) && (d.Type == socialNetwork.Type) && (d.Id == socialNetwork.Id)))
					{
						listSocialNetwork.Add(socialNetwork);
					}
					else
					{
						userDialogs.Alert(localizeService.GetString("ErrorSameFeedMessage"));
					}
					DroidApplication.feed = null;
				}
				else
				{
					DroidApplication.feed = null;
					userDialogs.Alert(string.Format(Resolver.Resolve<ILocalize>().GetString("LimitationFeeds"), new object[0]), string.Empty, string.Empty);
				}
			}
			// Runs even when no feed was picked, so returning from the search always redraws the
			// list.
			ReloadView();
		}

		/// <summary>
		/// Redraws the whole feed list, hiding the old rows before adding every current entry.
		/// </summary>
		private void ReloadView()
		{
			createChannelView.HideFeeds();
			createChannelView.AddFeeds(listSocialNetwork);
		}

		/// <summary>
		/// Unlike the other networks, it opens the YouTube feed search without checking for a
		/// linked identity.
		/// </summary>
		private void YoutubeLink(object sender, EventArgs e)
		{
			if (networkChecker.IsOfflineMode())
			{
				userDialogs.Alert(localizeService.GetString("NoNetwork"));
				return;
			}
			ISearchFeedsViewController searchFeeds = Resolver.Resolve<ISearchFeedsViewController>();
			((SearchFeedsViewController)searchFeeds).Load(SocialNetworkType.Youtube);
			DroidApplication.OpenFragmentTimeLine((Android.Support.V4.App.Fragment)searchFeeds);
			((SearchFeedsViewController)searchFeeds).OnTapFeed += ReloadViewWithNewFeed;
		}

		/// <summary>
		/// Links the given social account, then shows the feeds the manager reports; a null
		/// connection does nothing.
		/// </summary>
		private async void OnLoadFinish(object o, SocialConnection socialConnection)
		{
			if (socialConnection != null)
			{
				DroidApplication.currentActivity.RunOnUiThread(() =>
				{
					createChannelView.SetProgressBarVisibility(ViewStates.Visible);
				});
				await feedYourChannelManager.LinkAccounts(socialConnection);
				DroidApplication.currentActivity.RunOnUiThread(() =>
				{
					createChannelView.ShowConnectedFeeds(feedYourChannelManager.GetMyFeeds());
					createChannelView.SetProgressBarVisibility(ViewStates.Gone);

				});
			}
		}
		#endregion
		#region FinalCreationofChannel

		/// <summary>
		/// Picks one of three save paths. New channel: no channel and no trackId. Playlist with a
		/// track: trackId set. Edit: channel set and no trackId. Each path ends by popping the back
		/// stack.
		/// </summary>
		private async void OnCreateChannel(object sender, string channelName)
		{
			if (networkChecker.IsOfflineMode())
			{
				userDialogs.Alert(localizeService.GetString("NoNetwork"));
				return;
			}
			if (channel == null && string.IsNullOrEmpty(trackId))
			{
				createChannelView.SetProgressBarVisibility(ViewStates.Visible);
				Channel createdChannel;
				if (listSocialNetwork.Any())
				{
					// An empty feed list is sent as null rather than as an empty list.
					createdChannel = await createChannelManager.CreateChannels(channelName, currentColor, avatarImage, false, createChannelView.Description, listSocialNetwork);
				}
				else
				{
					createdChannel = await createChannelManager.CreateChannels(channelName, currentColor, avatarImage, false, createChannelView.Description, null);
				}
				if (createdChannel != null)
				{
					// Only a successfully created channel is refreshed in the cache; the screen
					// closes either way.
					UpdateCachedChannel(createdChannel);
				}
				createChannelView.SetProgressBarVisibility(ViewStates.Gone);
				DroidApplication.currentActivity.RunOnUiThread(() =>
				{
					((FragmentActivity)DroidApplication.currentActivity).SupportFragmentManager.PopBackStack();
				});
			}
			else if (!string.IsNullOrEmpty(trackId))
			{
				// An empty name silently cancels saving in track mode.
				if (channelName.Length == 0)
				{
					return;
				}
				DroidApplication.currentActivity.RunOnUiThread(() =>
				{
					createChannelView.SetProgressBarVisibility(ViewStates.Visible);
				});
				//The track was selected from search not in current playlist
				var createdChannel = await musicManager.CreatePlaylist(channelName, parseXmlColor.ColorHexToName(currentColor), avatarImage, listSocialNetwork);
				if (createdChannel != null)
				{
					if (avatarImage == null)
					{
						createdChannel.ImageUrl = imageUrl;
					}
					var addedTrackToPlaylists = await musicManager.AddTrackToPlaylist(createdChannel.Id.ToString(), trackId);
					// If adding the track succeeds, this pop and the one below both run, removing
					// two entries; if it fails, only the one below runs.
					if (addedTrackToPlaylists)
					{
						await connectionChannelsManager.AddSocialNetworks(createdChannel.Id, listSocialNetwork);
						UpdateCachedChannel(createdChannel);
						DroidApplication.currentActivity.RunOnUiThread(() =>
						{
							((FragmentActivity)DroidApplication.currentActivity).SupportFragmentManager.PopBackStack();
						});
					}
					DroidApplication.currentActivity.RunOnUiThread(() =>
					{
						((FragmentActivity)DroidApplication.currentActivity).SupportFragmentManager.PopBackStack();
					});

				}
				DroidApplication.currentActivity.RunOnUiThread(() =>
				{
					createChannelView.SetProgressBarVisibility(ViewStates.Gone);
				});

			}
			else
			{
				// A blank name keeps the channel's current name.
				if (!string.IsNullOrEmpty(channelName))
				{
					channel.Name = channelName;
				}
				createChannelView.SetProgressBarVisibility(ViewStates.Visible);
				var CurrentColor = string.Empty;
				// Keeps the channel's stored color when the user tapped none.
				if (string.IsNullOrEmpty(currentColor))
				{
					CurrentColor = channel.Color;
				}
				else
				{
					CurrentColor = currentColor;
				}
				var DescriptionChannel = string.Empty;
				// An empty description is sent as null.
				if (string.IsNullOrEmpty(createChannelView.Description))
				{
					DescriptionChannel = null;
				}
				else
				{
					DescriptionChannel = createChannelView.Description;
				}
				// Customize, AddSocialNetworks and the cache refresh are awaited in that order, so
				// the cache is read from the server after both updates.
				await customizeChannelManager.Customize(channel, avatarImage, null, CurrentColor, DescriptionChannel, listSocialNetwork);
				await connectionChannelsManager.AddSocialNetworks(channel.Id, listSocialNetwork);
				await UpdateCachedChannel(channel);
				if (timeLineViewController != null)
				{
					timeLineViewController.LoadEdit(channel);
					timeLineViewController.OnResume();
				}
				createChannelView.SetProgressBarVisibility(ViewStates.Gone);
				DroidApplication.currentActivity.RunOnUiThread(() =>
				{
					((FragmentActivity)DroidApplication.currentActivity).SupportFragmentManager.PopBackStack();
				});
			}
		}

		/// <summary>
		/// Fetches the channel again from the server, attaches the picked image file as ImageLocal,
		/// and writes it and the whole data storage to the cache. In edit mode it also makes the
		/// fetched item DroidApplication.CurrentChannel.
		/// </summary>
		private async Task UpdateCachedChannel(Channel createdChannel)
		{
			var item = await dataManager.GetChannelFromServer(createdChannel.Id);
			if (avatarImage != null)
			{
				item.ImageLocal = avatarImage.File;
			}
			cacheManager.Upload(item);
			cacheManager.Upload(cacheManager.GetDataStorage(), true, true);
			//If is editing use channel
			if (channel != null)
			{
				DroidApplication.CurrentChannel = item;
			}
		}

		/// <summary>
		/// Clears every fragment, then polls every 200 ms until the back stack is empty before the
		/// phone number screen is shown.
		/// </summary>
		private void NextPage()
		{
			DroidApplication.DeleteAllFragments();
			deleteFragmentTimer = new Timer(200);
			deleteFragmentTimer.Elapsed += EndTimerCallback;
			deleteFragmentTimer.Start();
		}

		/// <summary>
		/// Runs on a timer thread. It stops the timer the first time the back stack is empty, then
		/// adds the phone number screen with IsCommingFromSettings(false).
		/// </summary>
		private void EndTimerCallback(object sender, ElapsedEventArgs e)
		{
			if (((FragmentActivity)DroidApplication.currentActivity).SupportFragmentManager.BackStackEntryCount == 0)
			{
				deleteFragmentTimer.Stop();
				IEnterPhoneNumberViewController phoneNumberViewController = Resolver.Resolve<IEnterPhoneNumberViewController>();
				phoneNumberViewController.IsCommingFromSettings(false);
				((FragmentActivity)DroidApplication.currentActivity).SupportFragmentManager.BeginTransaction().Add(Resource.Id.MainPageDroid, (Android.Support.V4.App.Fragment)phoneNumberViewController).CommitAllowingStateLoss();
			}
		}
		#endregion
	}
}
