/*
 * Runs the onboarding screen where a user creates a channel by picking a color from a seven-column
 * grid, optionally choosing a profile image, linking or unlinking social feeds, accepting terms
 * and submitting a name. OnViewCreated attaches the view and data-manager handlers, and
 * OnDestroyView detaches the same set. A picked image comes back through the host MainActivity's
 * OnUpdateImageProfile event, then is rotated by its EXIF orientation and scaled for display. All
 * social sign-ins end in OnLoadFinish, which links the account and redraws the feed list. After a
 * channel is created, NextPage clears the fragments and polls until the back stack is empty before
 * adding the phone-number screen; a later OnDataLoaded event then swaps everything for the main
 * view.
 */
using System;
using Mivalor.Logic.OnBoarding;
using Bellalix.Utils.Tools;
using Mivalor.Logic.Factories;
using Android.Support.V4.App;
using Bellalix.Models.Server.Channels;
using Android.OS;
using Android.App;
using Android.Views;
using Android.Content;
using Android.Support.V7.Widget;
using Plugin.Permissions;
using Android;
using XLabs.Ioc;
using Bellalix.Services.MediaServices;
using Android.Graphics;
using System.Timers;
using Bellalix.Utils.AppMessage;
using Android.Gms.Auth.Api;
using Bellalix.Models.ServerConnection.Server;

using Mivalor.Droid.Views.Adapters.CreateEditChannel;
using Mivalor.ViewControllers.OnBoarding;
using Mivalor.Droid.Views.OnBoarding.CreateEditChannel;
using Mivalor.Droid.Views.TimelineView;
using Mivalor.Droid.ViewController.OnBoarding.SocialMedia;
using Bellalix.Models.Views;
using Mivalor.Logic.SessionLogic;
using Mivalor.ViewControllers.PhoneNumber;
using LinqToTwitter;
using Mivalor.Logic.DataLogic;

namespace Mivalor.Droid.ViewControllers.OnBoarding.CreateEditChannel
{
    /// <summary>
    /// Implements ICreateChannelViewController so it can be resolved and shown as a fragment, and
    /// the host activity must be MainActivity because several handlers cast to it.
    /// </summary>
    public class CreateChannelViewController : Android.Support.V4.App.Fragment, ICreateChannelViewController
    {
        private ICreateChannelManager createChannelManager;
        private ILocalize localizeService;
        private CreateEditChannelView createChannelView;
        /// <summary>
        /// Stays null until the user picks an image, and is passed to CreateChannels either way.
        /// </summary>
        private MediaItem avatarImage;
        private IImageEditor<Bitmap> imageEditor;
        /// <summary>
        /// Written only by the color adapter's selection callback and read when the channel is
        /// created.
        /// </summary>
        private string currentColor;
        private IFeedYourChannelManager feedYourChannelManager;
        private ISocialLogin socialLogin;
        private IUserDialogs userDialogs;
        /// <summary>
        /// Created anew by each NextPage call and stopped by EndTimerCallback once the back stack
        /// has emptied.
        /// </summary>
        private System.Timers.Timer deleteFragmentTimer;
        protected IDataManager dataManager;
        private INetworkChecker networkChecker;

        /// <summary>
        /// Receives every collaborator from the caller and does no view work, because the view does
        /// not exist until OnCreateView.
        /// </summary>
        public CreateChannelViewController(ICreateChannelManager createChannelManager, ILocalize localizeService, IUserDialogs userDialogs, IImageEditor<Bitmap> imageEditor, IFeedYourChannelManager feedYourChannelManager, ISocialLogin socialLogin, IDataManager dataManager, INetworkChecker networkChecker)
        {
            this.imageEditor = imageEditor;
            this.feedYourChannelManager = feedYourChannelManager;
            this.socialLogin = socialLogin;
            this.userDialogs = userDialogs;
            this.createChannelManager = createChannelManager;
            this.localizeService = localizeService;
            this.dataManager = dataManager;
            this.networkChecker = networkChecker;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {

            // attachToRoot is false because the fragment manager attaches the returned view
            // itself.
            View view = inflater.Inflate(Resource.Layout.CreateEditChannel, container, false);
            // The wrapper has to exist before OnViewCreated runs, since SubscribeEvents and every
            // handler reach the widgets through it.
            this.createChannelView = new CreateEditChannelView(view);

            return view;
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            this.SubscribeEvents();

            // Seven columns, so the color list is laid out seven swatches per row.
            GridLayoutManager gridLayoutManager = new GridLayoutManager(this.Activity, 7);
            CreateChannelColorAdapter channelColorAdapter = new CreateChannelColorAdapter();
            // Stores the chosen color for OnCreateChannel and moves the highlight to the tapped
            // position.
            channelColorAdapter.OnColorSelected += (string color, int position) =>
            {
                this.currentColor = color;
                this.createChannelView.UpdateColor(currentColor, position);
            };

            // The grid first highlights the first factory color.
            this.createChannelView.SetRecyclerViewAdapter(gridLayoutManager, channelColorAdapter, ColorsFactory.ColorList[0]);
            // Fills the feed list with accounts that are already linked before the user touches
            // anything.
            this.createChannelView.ShowConnectedFeeds(feedYourChannelManager.GetMyFeeds());

            this.createChannelView.EditPageTitle(this.localizeService.GetString("CreateProfileChannelTitle"));
            this.createChannelView.EditButtonText(this.localizeService.GetString("CreateProfileChannelText"));

            // Shown every time the view is created, including when it is recreated.
            userDialogs.Alert(this.localizeService.GetString("CreateAccountMessage"));
        }

        public override void OnDestroyView()
        {
            base.OnDestroyView();

            // Removes exactly the handlers that OnViewCreated added, so the destroyed view and the
            // data manager keep no references to this fragment.
            this.UnsubscribeEvents();
        }

        /// <summary>
        /// Virtual so a subclass can choose the next step; this version adds the phone-number
        /// fragment on top of the MainPageDroid container instead of replacing it.
        /// </summary>
        protected virtual void ProcessDataLoad()
        {
            IEnterPhoneNumberViewController phoneNumbercontroller = Resolver.Resolve<IEnterPhoneNumberViewController>();
            phoneNumbercontroller.IsCommingFromSettings(false);
            // CommitAllowingStateLoss lets the commit go through even if the activity has already
            // saved its state, which can happen because this is reached from a timer callback.
            DroidApplication.currentActivity.SupportFragmentManager.BeginTransaction().Add(Resource.Id.MainPageDroid, (Android.Support.V4.App.Fragment)phoneNumbercontroller).CommitAllowingStateLoss();
        }

        /// <summary>
        /// Each handler added here has a matching removal in UnsubscribeEvents, and a new one must
        /// be added to both. dataManager.OnDataLoaded is handled separately, in OnCreateChannel.
        /// </summary>
        private void SubscribeEvents()
        {
            this.createChannelView.OnBackPress += OnBackButton;
            this.createChannelView.OnCheckBoxPressed += OnCheckBoxPressed;
            this.createChannelView.OnChannelImagePressed += OnChannelImagePressed;
            this.createChannelView.OnAddFacebookPressed += FacebookLink;
            this.createChannelView.OnAddTwitterPressed += TwitterLink;
            this.createChannelView.OnAddInstagramPressed += InstagramLink;
            this.createChannelView.OnAddYoutubePressed += YoutubeLink;
            this.createChannelView.OnCreateChannel += OnCreateChannel;
            this.createChannelView.OnRemoveTwitterPressed += OnRemoveTwitter;
            this.createChannelView.OnRemoveYoutubePressed += OnRemoveYoutube;
            this.createChannelView.OnRemoveFacebookPressed += OnRemoveFacebook;
            this.createChannelView.OnRemoveInstagramPressed += OnRemoveInstagram;
            this.dataManager.OnError += OnError;
        }


        private void UnsubscribeEvents()
        {
            this.createChannelView.OnBackPress -= OnBackButton;
            this.createChannelView.OnCheckBoxPressed -= OnCheckBoxPressed;
            this.createChannelView.OnChannelImagePressed -= OnChannelImagePressed;
            this.createChannelView.OnAddFacebookPressed -= FacebookLink;
            this.createChannelView.OnAddTwitterPressed -= TwitterLink;
            this.createChannelView.OnAddInstagramPressed -= InstagramLink;
            this.createChannelView.OnAddYoutubePressed -= YoutubeLink;
            this.createChannelView.OnCreateChannel -= OnCreateChannel;
            this.createChannelView.OnRemoveTwitterPressed -= OnRemoveTwitter;
            this.createChannelView.OnRemoveYoutubePressed -= OnRemoveYoutube;
            this.createChannelView.OnRemoveFacebookPressed -= OnRemoveFacebook;
            this.createChannelView.OnRemoveInstagramPressed -= OnRemoveInstagram;
            this.dataManager.OnError -= OnError;

        }

        /// <summary>
        /// The four remove handlers share one sequence: stop with an alert when offline, show the
        /// progress bar, await the unlink, hide the bar, then redraw the list from GetMyFeeds so it
        /// matches the manager's state.
        /// </summary>
        private async void OnRemoveFacebook(object sender, EventArgs e)
        {
            // When offline, nothing is unlinked and the list is left as it is.
            if (networkChecker.IsOfflineMode())
            {
                userDialogs.Alert(localizeService.GetString("NoNetwork"));
                return;
            }
            createChannelView.SetProgressBarVisibility(ViewStates.Visible);
            await feedYourChannelManager.UnLinkAccounts(SocialNetworkType.Facebook);
            createChannelView.SetProgressBarVisibility(ViewStates.Gone);
            this.createChannelView.ShowConnectedFeeds(feedYourChannelManager.GetMyFeeds());
        }

        private async void OnRemoveTwitter(object sender, EventArgs e)
        {
            if (networkChecker.IsOfflineMode())
            {
                userDialogs.Alert(localizeService.GetString("NoNetwork"));
                return;
            }
            createChannelView.SetProgressBarVisibility(ViewStates.Visible);
            await feedYourChannelManager.UnLinkAccounts(SocialNetworkType.Twitter);
            createChannelView.SetProgressBarVisibility(ViewStates.Gone);
            this.createChannelView.ShowConnectedFeeds(feedYourChannelManager.GetMyFeeds());
        }

        private async void OnRemoveInstagram(object sender, EventArgs e)
        {
            if (networkChecker.IsOfflineMode())
            {
                userDialogs.Alert(localizeService.GetString("NoNetwork"));
                return;
            }
            createChannelView.SetProgressBarVisibility(ViewStates.Visible);
            await feedYourChannelManager.UnLinkAccounts(SocialNetworkType.Instagram);
            createChannelView.SetProgressBarVisibility(ViewStates.Gone);
            this.createChannelView.ShowConnectedFeeds(feedYourChannelManager.GetMyFeeds());
        }

        private async void OnRemoveYoutube(object sender, EventArgs e)
        {
            if (networkChecker.IsOfflineMode())
            {
                userDialogs.Alert(localizeService.GetString("NoNetwork"));
                return;
            }
            createChannelView.SetProgressBarVisibility(ViewStates.Visible);
            await feedYourChannelManager.UnLinkAccounts(SocialNetworkType.Youtube);
            createChannelView.SetProgressBarVisibility(ViewStates.Gone);
            this.createChannelView.ShowConnectedFeeds(feedYourChannelManager.GetMyFeeds());
        }

        /// <summary>
        /// Logs the session out and replaces the container with the login screen. It also detaches
        /// OnDataLoaded in case an earlier create attempt attached it.
        /// </summary>
        private void OnBackButton(object sender, EventArgs e)
        {
            ILoginViewController loginViewController = Resolver.Resolve<ILoginViewController>();
            Resolver.Resolve<ISessionManager>().Logout();
            DroidApplication.currentActivity.SupportFragmentManager.BeginTransaction().Replace(Resource.Id.MainPageDroid, (Android.Support.V4.App.Fragment)loginViewController).CommitAllowingStateLoss();
            this.dataManager.OnDataLoaded -= OnDataLoaded;
        }

        /// <summary>
        /// Opens the web page only when the box becomes checked; unchecking does nothing. The page
        /// goes on the back stack so Back returns here.
        /// </summary>
        private void OnCheckBoxPressed(object sender, Boolean isChecked)
        {
            if (isChecked)
            {
                WebFragment webFragment = new WebFragment(string.Empty, true);

                DroidApplication.currentActivity.SupportFragmentManager.BeginTransaction()
                                  .Add(Resource.Id.MainPageDroid, webFragment)
                                  .AddToBackStack(null)
                                  .CommitAllowingStateLoss();
            }
        }

        /// <summary>
        /// Subscribes to the activity's result event before starting the chooser, because
        /// MainActivity delivers the picked image through that event and not to this fragment.
        /// </summary>
        private void OnChannelImagePressed(object sender, EventArgs e)
        {
            ((MainActivity)DroidApplication.currentActivity).OnUpdateImageProfile += ImageLoaded;

            Intent intent = new Intent();
            intent.SetType("image/*");
            intent.SetAction("android.intent.action.GET_CONTENT");
            // Request code 0 with a chooser over any image MIME type.
            StartActivityForResult(Intent.CreateChooser(intent, ""), 0);
        }

        /// <summary>
        /// Unsubscribes first so that one pick produces exactly one handling pass, even if the
        /// chooser is opened again.
        /// </summary>
        private void ImageLoaded(object sender, Intent data)
        {
            ((MainActivity)DroidApplication.currentActivity).OnUpdateImageProfile -= ImageLoaded;
            ((Activity)DroidApplication.currentActivity).RunOnUiThread(() =>
            {
                // A null path is allowed, and the orientation then stays Normal, so the image is
                // used without rotation.
                string filePath = GetFilePath(DroidApplication.currentActivity, data.Data);
                int orientation = (int)Android.Media.Orientation.Normal;
                if (filePath != null)
                {
                    Android.Media.ExifInterface ei = new Android.Media.ExifInterface(filePath);
                    orientation = ei.GetAttributeInt(Android.Media.ExifInterface.TagOrientation, (int)Android.Media.Orientation.Normal);
                }

                var matrix = new Matrix();
                const int SIZE = 320;
                // EXIF orientation values 6, 3 and 8 map to 90, 180 and 270 degree rotations; any
                // other value, mirrored ones included, leaves the matrix as identity.
                switch (orientation)
                {
                    case 6:
                        matrix.PostRotate(90);
                        break;
                    case 3:
                        matrix.PostRotate(180);
                        break;
                    case 8:
                        matrix.PostRotate(270);
                        break;
                }
                Bitmap image = Android.Provider.MediaStore.Images.Media.GetBitmap(DroidApplication.currentActivity.ContentResolver, data.Data);
                // Produces a rotated copy of the full bitmap, with filtering on.
                image = Bitmap.CreateBitmap(image, 0, 0, image.Width, image.Height, matrix, true);
                // Width over height after rotation. For example, 1280x960 gives 1.333, so the
                // display size is 320x240, while 960x1280 gives 0.75 and a size of 240x320.
                var radio = image.Width * 1.0 / image.Height;

                int newWidth = 0;
                int newHeight = 0;
                if (radio >= 1)
                {
                    newWidth = SIZE;
                    newHeight = Convert.ToInt32(SIZE / radio);
                }
                else
                {
                    newHeight = SIZE;
                    newWidth = Convert.ToInt32(SIZE * radio);
                }

                // The stored avatar is built from the full rotated bitmap; only the preview below
                // uses the scaled copy.
                this.avatarImage = imageEditor.Create(image, false);
                this.avatarImage.ProfileType = ProfileContentType.Profile;
                this.avatarImage.IsFromLibrary = true;

                this.createChannelView.UpdateAvatar(this.imageEditor.Scale(image, newWidth, newHeight));
            });
        }

        /// <summary>
        /// Turns a picker URI into a filesystem path by reading the _data column, or returns null
        /// if it cannot. On API 19 and later, document URIs are first rewritten into a URI and
        /// selection that can be queried, or resolved directly.
        /// </summary>
        private string GetFilePath(Context context, global::Android.Net.Uri uri)
        {
            string selection = null;
            String[] selectionArgs = null;
            // Uri is different in versions after KITKAT (Android 4.4)
            if ((int)global::Android.OS.Build.VERSION.SdkInt >= 19 && Android.Provider.DocumentsContract.IsDocumentUri(DroidApplication.currentActivity.ApplicationContext, uri))
            {
                if (isExternalStorageDocument(uri))
                {
                    String docId = Android.Provider.DocumentsContract.GetDocumentId(uri);
                    String[] split = docId.Split(':');
                    // Document ids here have the form "volume:relative/path", and the part after
                    // the colon is appended to the external storage directory.
                    return global::Android.OS.Environment.ExternalStorageDirectory + "/" + split[1];
                }
                else if (isDownloadsDocument(uri))
                {
                    String id = Android.Provider.DocumentsContract.GetDocumentId(uri);
                    long numericId;
                    // A non-numeric download id leaves the URI unchanged, so the content query
                    // below runs on the document URI itself.
                    if (long.TryParse(id, out numericId))
                    {
                        uri = ContentUris.WithAppendedId(Android.Net.Uri.Parse("content://downloads/public_downloads"), numericId);
                    }
                }
                else if (isMediaDocument(uri))
                {
                    String docId = Android.Provider.DocumentsContract.GetDocumentId(uri);
                    String[] split = docId.Split(':');
                    // The prefix before the colon picks the media collection, and the part after
                    // it becomes the row id in the selection. An unknown prefix keeps the original
                    // URI but still sets the selection.
                    String type = split[0];
                    if ("image".Equals(type))
                    {
                        uri = Android.Provider.MediaStore.Images.Media.ExternalContentUri;
                    }
                    else if ("video".Equals(type))
                    {
                        uri = Android.Provider.MediaStore.Video.Media.ExternalContentUri;
                    }
                    else if ("audio".Equals(type))
                    {
                        uri = Android.Provider.MediaStore.Audio.Media.ExternalContentUri;
                    }
                    selection = "_id=?";
                    selectionArgs = new String[] { split[1] };
                }
            }
            // Only content and file schemes can yield a path; any other scheme falls through to
            // null.
            if ("content".Equals(uri.Scheme, StringComparison.OrdinalIgnoreCase))
            {
                String[] projection = { Android.Provider.MediaStore.MediaColumns.Data };
                global::Android.Database.ICursor cursor = null;
                try
                {
                    cursor = context.ContentResolver
                              .Query(uri, projection, selection, selectionArgs, null);
                    int column_index =
                        cursor.GetColumnIndexOrThrow(Android.Provider.MediaStore.MediaColumns.Data);
                    if (cursor.MoveToFirst())
                    {

                        return cursor.GetString(column_index);
                    }
                }
                catch (Exception e)
                {
                    // A failing query or a missing _data column is written to the console, and the
                    // method returns null.
                    System.Console.Write(e.Message);
                }
            }
            else if ("file".Equals(uri.Scheme, StringComparison.OrdinalIgnoreCase))
            {
                return uri.Path;
            }

            return null;
        }

        /// <summary>
        /// The three helpers recognise the external storage, downloads and media document providers
        /// by their authority strings.
        /// </summary>
        private bool isExternalStorageDocument(global::Android.Net.Uri uri)
        {
            return "com.android.externalstorage.documents".Equals(uri.Authority);
        }

        private bool isDownloadsDocument(global::Android.Net.Uri uri)
        {
            return "com.android.providers.downloads.documents".Equals(uri.Authority);
        }

        private bool isMediaDocument(global::Android.Net.Uri uri)
        {
            return "com.android.providers.media.documents".Equals(uri.Authority);
        }

        /// <summary>
        /// Removing the handler before adding it keeps exactly one subscription when the button is
        /// tapped more than once.
        /// </summary>
        private void FacebookLink(object sender, EventArgs e)
        {
            this.socialLogin.OnLoged -= OnLoadFinish;
            this.socialLogin.OnLoged += OnLoadFinish;
            this.socialLogin.LoginWithFacebook();
        }

        /// <summary>
        /// Each tap creates a new login fragment whose view model reports back to the shared
        /// OnLoadFinish. The fragment goes on the back stack so Back closes it.
        /// </summary>
        private void TwitterLink(object sender, EventArgs e)
        {
            TwitterLoginFragment twitterLoginFragment = new TwitterLoginFragment();
            twitterLoginFragment.twitterLoginViewModel.OnLoadFinish -= OnLoadFinish;
            twitterLoginFragment.twitterLoginViewModel.OnLoadFinish += OnLoadFinish;

            DroidApplication.currentActivity.SupportFragmentManager.BeginTransaction()
                              .Add(Resource.Id.MainPageDroid, twitterLoginFragment)
                              .AddToBackStack(null)
                              .CommitAllowingStateLoss();
        }

        private void InstagramLink(object sender, EventArgs e)
        {
            InstagramLoginFragment instagramLoginFragment = new InstagramLoginFragment();
            instagramLoginFragment.instagramLoginViewModel.OnLoadFinish -= OnLoadFinish;
            instagramLoginFragment.instagramLoginViewModel.OnLoadFinish += OnLoadFinish;

            DroidApplication.currentActivity.SupportFragmentManager.BeginTransaction()
                              .Add(Resource.Id.MainPageDroid, instagramLoginFragment)
                              .AddToBackStack(null)
                              .CommitAllowingStateLoss();
        }

        private void YoutubeLink(object sender, EventArgs e)
        {
            // Any status other than zero means Play Services are not usable, so an alert is shown
            // and sign-in is skipped.
            if (DroidApplication.googlePlayServicesStatus != 0)
            {
                Resolver.Resolve<IUserDialogs>().Alert(Resolver.Resolve<ILocalize>().GetString("PlayServicesLoginMissing"), string.Empty);
                return;
            }
            // Signs out of Google before the sign-in intent is launched.
            this.socialLogin.LogoutGoogle();
            ((MainActivity)DroidApplication.currentActivity).googleSignIn -= OnLoadFinish;
            ((MainActivity)DroidApplication.currentActivity).googleSignIn += OnLoadFinish;

            // Request code 9001 is started on the activity, and MainActivity raises googleSignIn,
            // which leads to OnLoadFinish.
            Intent signInIntent = Auth.GoogleSignInApi.GetSignInIntent(DroidApplication.mGoogleApiClient);
            ((Activity)DroidApplication.currentActivity).StartActivityForResult(signInIntent, 9001);
        }

        /// <summary>
        /// Shared completion handler for all four providers. It may be called off the UI thread, so
        /// view changes go through RunOnUiThread, and the feed list is redrawn only after
        /// LinkAccounts finishes.
        /// </summary>
        private async void OnLoadFinish(object o, SocialConnection socialConnection)
        {
            if (socialConnection != null)
            {
                ((Activity)DroidApplication.currentActivity).RunOnUiThread(() =>
                {
                    createChannelView.SetProgressBarVisibility(ViewStates.Visible);
                });
                await this.feedYourChannelManager.LinkAccounts(socialConnection);
                ((Activity)DroidApplication.currentActivity).RunOnUiThread(() =>
                {
                    this.createChannelView.ShowConnectedFeeds(feedYourChannelManager.GetMyFeeds());
                    createChannelView.SetProgressBarVisibility(ViewStates.Gone);
                });
            }
            else
            {
                // In this branch socialConnection is null, so the provider part is empty and the
                // looked-up key is "CantConnectAccount".
                userDialogs.Alert(localizeService.GetString("CantConnect" + socialConnection?.Provider + "Account"));
            }
        }

        /// <summary>
        /// Checks the terms box, checks that the name is free, then creates the channel with the
        /// current color, the avatar (which may be null) and the description. A non-null result
        /// moves on to NextPage.
        /// </summary>
        private async void OnCreateChannel(object sender, string channelName)
        {
            dataManager.OnDataLoaded -= OnDataLoaded;
            // The remove-then-add keeps a single OnDataLoaded subscription, and it happens before
            // the terms check, so the handler stays attached even when that check fails.
            dataManager.OnDataLoaded += OnDataLoaded;
            if (!createChannelView.AgreeCheck.Checked)
            {
                userDialogs.Alert(Resolver.Resolve<ILocalize>().GetString("GetStartTextTermsAndCondition"), localizeService.GetString("ChannelError"));
                return;
            }
            this.createChannelView.SetProgressBarVisibility(ViewStates.Visible);
            if (await this.createChannelManager.IsChannelNameAvailable(channelName))
            {
                String description = this.createChannelView.Description;
                if (await this.createChannelManager.CreateChannels(channelName, this.currentColor, this.avatarImage, true, description) != null)
                {
                    NextPage();
                }
            }
            else
            {
                // A taken name shows the advert string and hides the progress bar without creating
                // anything.
                userDialogs.Alert("", localizeService.GetString("GetStartLabalAdvert"));
                this.createChannelView.SetProgressBarVisibility(ViewStates.Gone);
                return;
            }
            // Reached after a creation attempt whether or not it returned a channel.
            this.createChannelView.SetProgressBarVisibility(ViewStates.Gone);
        }


        /// <summary>
        /// Fragment deletion does not take effect at once, so a 200 ms repeating timer checks the
        /// back stack until it is empty before the next screen is added.
        /// </summary>
        private void NextPage()
        {
            DroidApplication.DeleteAllFragments();
            deleteFragmentTimer = new System.Timers.Timer(200);
            deleteFragmentTimer.Elapsed += EndTimerCallback;
            deleteFragmentTimer.Start();
        }

        /// <summary>
        /// System.Timers.Timer raises Elapsed on a thread-pool thread, and the timer keeps firing
        /// every 200 ms until the count reaches zero.
        /// </summary>
        private void EndTimerCallback(Object source, ElapsedEventArgs e)
        {
            if (DroidApplication.currentActivity.SupportFragmentManager.BackStackEntryCount == 0)
            {
                deleteFragmentTimer.Stop();
                this.ProcessDataLoad();
            }
        }

        /// <summary>
        /// Runs on the UI thread to hide the full-screen progress, pop all fragments and load the
        /// main view. It then detaches itself so one load event causes one navigation.
        /// </summary>
        private void OnDataLoaded(object sender, EventArgs e)
        {
            ((Activity)DroidApplication.currentActivity).RunOnUiThread(() =>
            {
                DroidApplication.HideProgressBarFullScreen();
                DroidApplication.PopAllFragment();
                DroidApplication.LoadMainViewController();
                this.dataManager.OnDataLoaded -= OnDataLoaded;
            });
        }

        /// <summary>
        /// Only hides the full-screen progress bar; the screen state is left as it is.
        /// </summary>
        private void OnError(object sender, EventArgs e)
        {
            ((Activity)DroidApplication.currentActivity).RunOnUiThread(() =>
            {
                DroidApplication.HideProgressBarFullScreen();
            });
        }
    }
}
