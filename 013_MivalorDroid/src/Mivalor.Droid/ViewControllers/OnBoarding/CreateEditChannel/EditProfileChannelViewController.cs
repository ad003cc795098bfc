/*
 * Hosts the channel edit screen: it fills a shared create/edit layout from a channel given through
 * Load, lets the user change name, description, color and avatar, and links or unlinks Facebook,
 * Twitter, Instagram and YouTube feeds. Load must run before the view is created, because
 * OnViewCreated reads currentChannel straight away. View events are wired in SubscribeEvents and
 * released in OnDestroyView. Social logins all end in OnLoadFinish, which links the returned
 * connection. Saving goes through OnEditChannel, then NextPage pops this fragment and refreshes
 * the timeline set by SetTimeLine.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Provider;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Gms.Auth.Api;
using Android.Net;
using Android.Graphics;
using Bellalix.Utils.Tools;
using Mivalor.Logic.OnBoarding;
using Bellalix.Services.MediaServices;
using Bellalix.Models.Channels;
using System;
using System.Linq;
using Android.Support.V7.Widget;
using Mivalor.Droid.Views.Adapters.CreateEditChannel;
using Mivalor.ViewControllers.OnBoarding;
using System.Collections.Generic;
using Android.Media;
using Mivalor.Droid.Views.OnBoarding.CreateEditChannel;
using Mivalor.Droid.Views.TimelineView;
using Xamarin.Facebook;
using Xamarin.Facebook.Login;
using Bellalix.Models;
using Bellalix.Models.Views;
using Android.Support.V4.App;
using Mivalor.Droid.ViewController.OnBoarding.SocialMedia;
using Bellalix.Utils.AppMessage;
using Bellalix.Models.Server.Channels;
using Bellalix.Models.ModelClient;
using Mivalor.Droid.ViewControllers.TimelineView;
using XLabs.Ioc;
using Fragment = Android.Support.V4.App.Fragment;
using Bellalix.Models.ServerConnection.Server;

namespace Mivalor.Droid.ViewControllers.OnBoarding.CreateEditChannel
{
    public class EditProfileChannelViewController : Fragment, ICustomizeChannelViewController
    {
        private readonly ILocalize localizeService;
        private readonly ICustomizeChannelManager customizeChannelManager;
        private CreateEditChannelView createChannelView;
        /// <summary>
        /// Stays null until the user picks a picture, and is passed as-is to Customize when saving.
        /// </summary>
        private MediaItem avatarImage;
        private IImageEditor<Bitmap> imageEditor;
        /// <summary>
        /// Set only by the color grid callback, and written to currentChannel.Color on save.
        /// </summary>
        private string currentColor;
        private Channel currentChannel;
        private readonly IFeedYourChannelManager feedYourChannelManager;
        private readonly ISocialLogin socialLogin;
        /// <summary>
        /// Set when the picker is opened and never cleared, so OnResume stops reloading the stored
        /// image over the picked one.
        /// </summary>
        private bool isImageChanged;
        /// <summary>
        /// Snapshot of the linked feeds taken in OnCreateView; RemoveSocialNetwork removes entries
        /// from it and shows what is left as feeds that can be added.
        /// </summary>
        private List<Feed> listSocialNetwork;
        private readonly INetworkChecker networkChecker;
        private readonly IUserDialogs userDialogs;
        public bool IsCommingFromModify { get; set; }
        protected readonly ICreateChannelManager createChannelManager;
        private TimeLineViewController timeLineViewController;

        public EditProfileChannelViewController(ILocalize localizeService, IImageEditor<Bitmap> imageEditor,
           IFeedYourChannelManager feedYourChannelManager, ISocialLogin socialLogin,
                                         Logic.OnBoarding.ICustomizeChannelManager customizeChannelManager,
                                         INetworkChecker networkChecker, IUserDialogs userDialogs, ICreateChannelManager createChannelManager)
        {
            this.imageEditor = imageEditor;
            this.feedYourChannelManager = feedYourChannelManager;
            this.socialLogin = socialLogin;
            this.localizeService = localizeService;
            this.customizeChannelManager = customizeChannelManager;
            this.networkChecker = networkChecker;
            this.userDialogs = userDialogs;
            this.createChannelManager = createChannelManager;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // The create layout is reused; OnViewCreated swaps its title and button text for the
            // edit versions.
            var rootView = inflater.Inflate(Resource.Layout.CreateEditChannel, container, false);
            createChannelView = new CreateEditChannelView(rootView);
            listSocialNetwork = new List<Feed>();
            listSocialNetwork.AddRange(feedYourChannelManager.GetMyFeeds());
            return rootView;
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            // Seven columns; 1 is the vertical orientation and false keeps the layout unreversed.
            var gridLayoutManager = new GridLayoutManager(DroidApplication.currentActivity, 7, 1, false);
            var adapter = new CreateChannelColorAdapter();
            adapter.OnColorSelected += (string color, int position) =>
            {
                currentColor = color;
                createChannelView.UpdateColor(currentColor, position);
            };

            // The grid starts on the channel's stored color, but currentColor is set only when the
            // user taps a color.
            createChannelView.SetRecyclerViewAdapter(gridLayoutManager, adapter, currentChannel.Color);
            createChannelView.ShowConnectedFeeds(feedYourChannelManager.GetMyFeeds());

            createChannelView.EditPageTitle(localizeService.GetString("EditProfileChannel"));
            createChannelView.EditButtonText(localizeService.GetString("ModifyProfileChannel"));

            // Coming from the modify flow picks the Modify variants of the name and description
            // setters.
            if (IsCommingFromModify)
            {
                createChannelView.SetChannelNameModify(currentChannel.Name);
            }
            else
            {
                createChannelView.SetChannelName(currentChannel.Name);
            }

            if (IsCommingFromModify)
            {
                createChannelView.SetChannelDescriptionModify(currentChannel.Description);
            }
            else
            {
                createChannelView.SetChannelDescription(currentChannel.Description);
            }
            // The terms checkbox is hidden when editing, although OnCheckBoxPressed stays
            // subscribed.
            createChannelView.SetAgreeCheckVisibility(ViewStates.Gone);

            if (!string.IsNullOrWhiteSpace(currentChannel.ImageUrl))
            {
                createChannelView.UpdateAvatar(ImageFormatService.ToSpecificFormat(currentChannel.ImageUrl, ResolutionType.Regular));
            }
            SubscribeEvents();
        }

        public override void OnDestroyView()
        {
            base.OnDestroyView();
            UnsubscribeEvents();
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            // The social login handler is subscribed per tap rather than in SubscribeEvents, so it
            // is released here at fragment destruction instead of with the view.
            socialLogin.OnLoged -= OnLoadFinish;
        }

        public override void OnResume()
        {
            base.OnResume();
            // After the image picker returns, resume would otherwise reload the stored channel
            // image over the picked preview.
            if (!isImageChanged)
            {
                createChannelView.LoadChannelImage();
            }
        }


        public void Load(Channel currentChannel)
        {
            this.currentChannel = currentChannel;
        }

        public void OnBackButton()
        {
            // Back is handled as a save: it shows progress and raises the view's create event,
            // which SubscribeEvents wires to OnEditChannel, using the name currently typed.
            Activity activity = (Activity)DroidApplication.currentActivity;
            activity.RunOnUiThread(() => {
                createChannelView.SetProgressBarVisibility(ViewStates.Visible);
            });
            createChannelView.OnCreateChannel?.Invoke(this, createChannelView.editName.Text);
        }

        public void SetTimeLine(TimeLineViewController timeLineViewController)
        {
            this.timeLineViewController = timeLineViewController;
        }

        private void SubscribeEvents()
        {
            createChannelView.OnBackPress += OnBackButton;
            createChannelView.OnCheckBoxPressed += OnCheckBoxPressed;
            createChannelView.OnChannelImagePressed += OnChannelImagePressed;
            createChannelView.OnAddFacebookPressed += FacebookLink;
            createChannelView.OnAddTwitterPressed += TwitterLink;
            createChannelView.OnAddInstagramPressed += InstagramLink;
            createChannelView.OnAddYoutubePressed += YoutubeLink;
            createChannelView.OnCreateChannel += OnEditChannel;
            createChannelView.OnRemoveFacebookPressed += OnRemoveFacebook;
            createChannelView.OnRemoveTwitterPressed += OnRemoveTwitter;
            createChannelView.OnRemoveInstagramPressed += OnRemoveInstagram;
            createChannelView.OnRemoveYoutubePressed += OnRemoveYoutube;
        }

        private void UnsubscribeEvents()
        {
            createChannelView.OnBackPress -= OnBackButton;
            createChannelView.OnCheckBoxPressed -= OnCheckBoxPressed;
            createChannelView.OnChannelImagePressed -= OnChannelImagePressed;
            createChannelView.OnAddFacebookPressed -= FacebookLink;
            createChannelView.OnAddTwitterPressed -= TwitterLink;
            createChannelView.OnAddInstagramPressed -= InstagramLink;
            createChannelView.OnAddYoutubePressed -= YoutubeLink;
            createChannelView.OnCreateChannel -= OnEditChannel;
            createChannelView.OnRemoveFacebookPressed -= OnRemoveFacebook;
            createChannelView.OnRemoveTwitterPressed -= OnRemoveTwitter;
            createChannelView.OnRemoveInstagramPressed -= OnRemoveInstagram;
            createChannelView.OnRemoveYoutubePressed -= OnRemoveYoutube;
        }

        private void OnRemoveFacebook(object sender, EventArgs e)
        {
            // Facebook also needs the SDK session ended, which the other providers do not do here.
            RemoveSocialNetwork(SocialNetworkType.Facebook);
            LoginManager.Instance.LogOut();
        }

        private void OnRemoveTwitter(object sender, EventArgs e)
        {
            RemoveSocialNetwork(SocialNetworkType.Twitter);
        }

        private void OnRemoveInstagram(object sender, EventArgs e)
        {
            RemoveSocialNetwork(SocialNetworkType.Instagram);
        }

        private void OnRemoveYoutube(object sender, EventArgs e)
        {
            RemoveSocialNetwork(SocialNetworkType.YouTube);
        }

        private void OnBackButton(object sender, EventArgs e)
        {
            Activity activity = (Activity)DroidApplication.currentActivity;
            activity.RunOnUiThread(() => {
                createChannelView.SetProgressBarVisibility(ViewStates.Visible);
            });
            createChannelView.OnCreateChannel?.Invoke(this, createChannelView.editName.Text);
        }

        private void OnCheckBoxPressed(object sender, bool isChecked)
        {
            if (isChecked)
            {
                // Only checking opens the web page, added over the main container and put on the
                // back stack; unchecking does nothing.
                WebFragment webFragment = new WebFragment(string.Empty, true);
                DroidApplication.currentActivity.SupportFragmentManager
                .BeginTransaction()
                .Add(Resource.Id.MainPageDroid, webFragment)
                .AddToBackStack(null)
                .CommitAllowingStateLoss();
            }
        }

        private void OnChannelImagePressed(object sender, EventArgs e)
        {
            // Marks the image as changed before the picker opens, so the OnResume that follows the
            // picker skips reloading the stored image.
            isImageChanged = true;

            ((MainActivity)DroidApplication.currentActivity).OnUpdateImageProfile += ImageLoaded;
            var imageIntent = new Intent();
            imageIntent.SetType("image/*");
            imageIntent.SetAction(Intent.ActionGetContent);
            // The picked image arrives through MainActivity's OnUpdateImageProfile event, which
            // the line above subscribes to ImageLoaded.
            StartActivityForResult(Intent.CreateChooser(imageIntent, ""), 0);
        }

        private void ImageLoaded(object sender, Intent data)
        {
            ((MainActivity)DroidApplication.currentActivity).OnUpdateImageProfile -= ImageLoaded;
            Activity activity = (Activity)DroidApplication.currentActivity;
            activity.RunOnUiThread(() => {

                int resolution = 320;
                // A null path means no EXIF data can be read, so the orientation falls back to 1
                // and no rotation is applied.
                string filePath = GetFilePath(DroidApplication.currentActivity, data.Data);
                ExifInterface exifInterface = filePath != null ? new ExifInterface(filePath) : null;
                var orientation = exifInterface != null ? exifInterface.GetAttributeInt(ExifInterface.TagOrientation, 1) : 1;
                var matrix = new Matrix();
                // EXIF orientation 6 turns 90 degrees, 3 turns 180 and 8 turns 270; every other
                // value leaves the matrix unrotated.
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

                var imageBmp = MediaStore.Images.Media.GetBitmap(DroidApplication.currentActivity.ContentResolver, data.Data);
                imageBmp = Bitmap.CreateBitmap(imageBmp, 0, 0, imageBmp.Width, imageBmp.Height, matrix, true);

                // Fits the longer side to 320: a 640x480 image gives a ratio of 1.333 and a size
                // of 320x240, while 480x640 gives 0.75 and a size of 240x320.
                double aspectRatio = (double)(imageBmp.Width) / (imageBmp.Height);
                int scaleWidth, scaleHeight;
                if (aspectRatio >= 1)
                {
                    scaleWidth = resolution;
                    scaleHeight = Convert.ToInt32(resolution / aspectRatio);
                }
                else
                {
                    scaleHeight = resolution;
                    scaleWidth = Convert.ToInt32(resolution * aspectRatio);
                }

                // The stored avatar uses the full rotated bitmap; only the on-screen preview is
                // scaled down.
                this.avatarImage = imageEditor.Create(imageBmp, createPng: false);
                this.avatarImage.ProfileType = ProfileContentType.Avatar;
                this.avatarImage.IsFromLibrary = true;


                createChannelView.UpdateAvatar(imageEditor.Scale(imageBmp, scaleWidth, scaleHeight));
            });
        }

        /// <summary>
        /// Turns a picker URI into a file path for ExifInterface, returning null when no path can
        /// be found.
        /// </summary>
        private string GetFilePath(Android.Content.Context context, Android.Net.Uri uri)
        {
            string selection = null;
            string[] selectionArgs = null;
            if (Build.VERSION.SdkInt >= BuildVersionCodes.Kitkat &&
                DocumentsContract.IsDocumentUri(DroidApplication.currentActivity.ApplicationContext, uri))
            {

                if (isExternalStorageDocument(uri))
                {
                    // External storage ids look like "volume:relative/path", and the part after
                    // the colon is joined to the external storage directory.
                    string[] docId = DocumentsContract.GetDocumentId(uri).Split(':');
                    return Android.OS.Environment.ExternalStorageDirectory + "/" + docId[1];
                }
                else if (isDownloadsDocument(uri))
                {
                    string id = DocumentsContract.GetDocumentId(uri);
                    long numericId;
                    // A download id that is not numeric cannot be turned into a downloads content
                    // URI, so no path is returned.
                    if (!long.TryParse(id, out numericId))
                    {
                        return null;
                    }
                    uri = ContentUris.WithAppendedId(Android.Net.Uri.Parse("content://downloads/public_downloads"), numericId);
                }
                else if (isMediaDocument(uri))
                {
                    // The id's prefix picks the media collection, and the part after the colon
                    // becomes the _id value in the query; an unknown prefix keeps the document URI
                    // but still applies the _id filter.
                    String[] docId = DocumentsContract.GetDocumentId(uri).Split(':');
                    String type = docId[0];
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
                    selectionArgs = new string[] {
          docId[1]
        };
                }
            }
            // Content URIs are resolved by reading the _data column of the first row found.
            if ("content".Equals(uri.Scheme, StringComparison.OrdinalIgnoreCase))
            {
                string[] projection = { "_data" };
                Android.Database.ICursor cursor = null;
                try
                {
                    cursor = context.ContentResolver.Query(uri, projection,
                        selection, selectionArgs, null);
                    var column_index = cursor.GetColumnIndexOrThrow("_data");
                    if (cursor.MoveToFirst())
                    {
                        return cursor.GetString(column_index);
                    }
                }
                catch (Exception e)
                {
                    // Query failures are only written to the console, and the method then falls
                    // through to return null.
                    Console.Write(e.Message);
                }
            }
            else if ("file".Equals(uri.Scheme, StringComparison.OrdinalIgnoreCase))
            {
                return uri.Path;
            }
            return null;
        }

        private bool isExternalStorageDocument(Android.Net.Uri uri)
        {
            return "com.android.externalstorage.documents".Equals(uri.Authority);
        }

        private bool isDownloadsDocument(Android.Net.Uri uri)
        {
            return "com.android.providers.downloads.documents".Equals(uri.Authority);
        }

        private bool isMediaDocument(Android.Net.Uri uri)
        {
            return "com.android.providers.media.documents".Equals(uri.Authority);
        }

        private void FacebookLink(object sender, EventArgs e)
        {
            if (networkChecker.IsOfflineMode())
            {
                userDialogs.Alert(localizeService.GetString("NoNetwork"));
            }
            else
            {
                // Removing the handler before adding it keeps repeated taps from running
                // OnLoadFinish more than once per login.
                socialLogin.OnLoged -= OnLoadFinish;
                socialLogin.OnLoged += OnLoadFinish;
                socialLogin.LoginWithFacebook();
            }
        }

        private void TwitterLink(object sender, EventArgs e)
        {

            if (networkChecker.IsOfflineMode())
            {
                userDialogs.Alert(localizeService.GetString("NoNetwork"));
            }
            else
            {
                // Each tap builds a new login fragment and hooks its view model's finish event to
                // OnLoadFinish, then shows it over the main container with a back stack entry.
                Fragment twitterFragment = new TwitterLoginFragment();
                ((TwitterLoginFragment)twitterFragment).twitterLoginViewModel.OnLoadFinish -= OnLoadFinish;
                ((TwitterLoginFragment)twitterFragment).twitterLoginViewModel.OnLoadFinish += OnLoadFinish;

                DroidApplication.currentActivity.SupportFragmentManager
                    .BeginTransaction()
                    .Add(Resource.Id.MainPageDroid, twitterFragment)
                    .AddToBackStack(null)
                    .CommitAllowingStateLoss();
            }
        }

        private void InstagramLink(object sender, EventArgs e)
        {
            if (networkChecker.IsOfflineMode())
            {
                userDialogs.Alert(localizeService.GetString("NoNetwork"));
            }
            else
            {
                Fragment instagramFragment = new InstagramLoginFragment();
                ((InstagramLoginFragment)instagramFragment).instagramLoginViewModel.OnLoadFinish -= OnLoadFinish;
                ((InstagramLoginFragment)instagramFragment).instagramLoginViewModel.OnLoadFinish += OnLoadFinish;

                DroidApplication.currentActivity.SupportFragmentManager
                    .BeginTransaction()
                    .Add(Resource.Id.MainPageDroid, instagramFragment)
                    .AddToBackStack(null)
                    .CommitAllowingStateLoss();
            }
        }

        private void YoutubeLink(object sender, EventArgs e)
        {
            if (networkChecker.IsOfflineMode())
            {
                userDialogs.Alert(localizeService.GetString("NoNetwork"));
            }
            else
            {
                // Any nonzero Play Services status blocks Google sign-in with an alert.
                if (DroidApplication.googlePlayServicesStatus != 0)
                {
                    Resolver.Resolve<IUserDialogs>().Alert(Resolver.Resolve<ILocalize>().GetString("PlayServicesLoginMissing"), string.Empty);
                    return;
                }

                // Google is signed out first; the result of request 9001 comes back through
                // MainActivity's googleSignIn event, which is hooked to OnLoadFinish.
                socialLogin.LogoutGoogle();
                ((MainActivity)DroidApplication.currentActivity).googleSignIn -= OnLoadFinish;
                ((MainActivity)DroidApplication.currentActivity).googleSignIn += OnLoadFinish;

                Intent signInIntent = Auth.GoogleSignInApi.GetSignInIntent(DroidApplication.mGoogleApiClient);
                ((Activity)DroidApplication.currentActivity).StartActivityForResult(signInIntent, 9001);
            }
        }

        /// <summary>
        /// Shared completion handler for all four providers: it shows progress, links the account,
        /// then refreshes the connected feed list. The view updates are posted to the UI thread
        /// because the code after the await can resume on another thread.
        /// </summary>
        private async void OnLoadFinish(object o, SocialConnection socialConnection)
        {
            if (socialConnection != null)
            {
                Activity activity = (Activity)DroidApplication.currentActivity;
                activity.RunOnUiThread(() => {
                    createChannelView.SetProgressBarVisibility(ViewStates.Visible);
                });
                await feedYourChannelManager.LinkAccounts(socialConnection);
                activity.RunOnUiThread(() => {
                    createChannelView.ShowConnectedFeeds(feedYourChannelManager.GetMyFeeds());
                    createChannelView.SetProgressBarVisibility(ViewStates.Gone);
                });
            }
            else
            {
                // In this branch socialConnection is null, so the provider part of the key is
                // empty and the key becomes "CantConnectAccount".
                userDialogs.Alert(localizeService.GetString("CantConnect" + socialConnection?.Provider + "Account"));
            }
        }

        private async void OnEditChannel(object sender, String channelName)
        {
            if (networkChecker.IsOfflineMode())
            {
                userDialogs.Alert(localizeService.GetString("NoNetwork"));
                // Offline, the screen is popped and nothing is saved.
                DroidApplication.currentActivity.SupportFragmentManager.PopBackStack();
            }
            else
            {
                // An unchanged name skips the server availability check; an unavailable name
                // leaves the method without saving.
                bool available = (currentChannel.Name == channelName) ||
                        await createChannelManager.IsChannelNameAvailable(channelName);
                if (available)
                {
                    currentChannel.Name = channelName;
                    String channelDescription = createChannelView.Description;
                    currentChannel.Description = channelDescription;
                    createChannelView.SetProgressBarVisibility(ViewStates.Visible);
                    currentChannel.Color = currentColor;
                    // Subscription runs before customization, and its result decides whether an
                    // alert is shown before leaving the page.
                    var showMessage = await feedYourChannelManager.SubscribeAccount(currentChannel);
                    await customizeChannelManager.Customize(currentChannel, avatarImage, null, currentColor, channelDescription, null);
                    createChannelView.SetProgressBarVisibility(ViewStates.Gone);
                    if (showMessage)
                    {
                        // Both alert buttons lead to PopViewController, so either choice leaves
                        // the page.
                        userDialogs.Alert(localizeService.GetString("AddFeedsFavoritesFromBackend"), string.Empty, localizeService.GetString("Ok"), string.Empty, PopViewController, PopViewController);
                    }
                    else
                    {
                        NextPage();
                    }
                }
            }
        }

        private void PopViewController()
        {
            NextPage();
        }

        private void NextPage()
        {
            // MainViewController is told first, with the Canceled code, and then this fragment is
            // popped and the timeline reloaded with the edited channel.
            SendResultBack((int)Android.App.Result.Canceled);

            var mainViewController = DroidApplication.currentActivity.SupportFragmentManager.BackStackEntryCount;
            DroidApplication.currentActivity.SupportFragmentManager.PopBackStack();
            if (timeLineViewController != null)
            {
                timeLineViewController.LoadEdit(currentChannel);
                timeLineViewController.OnResume();
            }
        }

        private void SendResultBack(int resultCode)
        {
            // Only the first MainViewController found gets the result, with request code 0 and an
            // empty intent.
            var fragmentsList = DroidApplication.currentActivity.SupportFragmentManager.Fragments;
            if (fragmentsList != null)
            {
                foreach (var fragment in fragmentsList)
                {
                    if (fragment is Mivalor.Droid.ViewControllers.Main.MainViewController)
                    {
                        Intent intent = new Intent();
                        fragment.OnActivityResult(0, resultCode, intent);
                        break;
                    }
                }
            }
        }

        void RemoveSocialNetwork(SocialNetworkType socialNetworkType)
        {
            Activity activity = (Activity)DroidApplication.currentActivity;
            // The async lambda is posted to the UI thread and is not awaited by this method.
            activity.RunOnUiThread(async () => {
                if (networkChecker.IsOfflineMode())
                {
                    userDialogs.Alert(localizeService.GetString("NoNetwork"));
                }
                else
                {
                    createChannelView.SetProgressBarVisibility(ViewStates.Visible);
                    // SingleOrDefault returns null when no feed of this type is in the list, and
                    // throws if more than one is.
                    Feed feed = listSocialNetwork.Where(sn => sn.SocialNetwork == socialNetworkType).SingleOrDefault();
                    var result = await feedYourChannelManager.UnLinkAccounts(socialNetworkType);
                    if (result)
                    {
                        listSocialNetwork.Remove(feed);
                        createChannelView.ShowConnectedFeeds(feedYourChannelManager.GetMyFeeds());
                        createChannelView.ShowAddFeeds(listSocialNetwork);
                    }
                    createChannelView.SetProgressBarVisibility(ViewStates.Gone);
                }
            });
            // This runs without waiting for the posted work, so the entry is removed from the
            // channel whatever the unlink result. The match compares enum names as strings, so
            // both enums must use the same member names.
            currentChannel.SocialNetworks.RemoveAll(d => d.Type.ToString() == socialNetworkType.ToString());
        }
    }
}
