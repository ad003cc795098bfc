/*
 * Lets the user name a new playlist and creates it, showing the cover image given to Load and,
 * when Load also gave a track id, adding that track to the new playlist. Load has to run before
 * the view is built, because OnCreateView reads the image url and the click handler reads the
 * track id. A click checks the name and then the premium rule, and shows the progress bar while
 * the music manager works. It then, on the UI thread, either alerts or pops this screen and raises
 * OnCloseParent.
 */
using System;
using Android.OS;
using Android.Views;
using Android.Widget;
using Bellalix.Utils.AppMessage;
using Bellalix.Utils.Tools;
using Com.Bumptech.Glide;
using Mivalor.Droid.CustomControls.Helpers;
using Mivalor.Logic.DataLogic;
using Mivalor.Logic.Factories;
using Mivalor.Logic.Music;
using Mivalor.Logic.Premium;
using Mivalor.ViewControllers.Music;

namespace Mivalor.Droid.ViewControllers.Music
{
    public class CreatePlaylistViewController : AnimationFragmentController, ICreatePlaylistViewController
    {
        #region Members
        private readonly IMusicManager musicManager;
        private readonly IDataManager dataManager;
        private readonly IPremiumLogicManager premiumLogicManager;
        private readonly IUserDialogs userDialogs;
        private readonly ILocalize localize;
        private string trackId;
        private string imageUrl;
        private EditText nameEditText;
        private TextView createButton;
        private ProgressBar progressBar;

        /// <summary>
        /// Raised only on success, right after the pop of this fragment is requested.
        /// </summary>
        public event EventHandler OnCloseParent;
        #endregion

        #region Construction
        public CreatePlaylistViewController(IMusicManager musicManager, IDataManager dataManager, IPremiumLogicManager premiumLogicManager, IUserDialogs userDialogs, ILocalize localize)
        {
            this.musicManager = musicManager;
            this.dataManager = dataManager;
            this.premiumLogicManager = premiumLogicManager;
            this.userDialogs = userDialogs;
            this.localize = localize;
        }
        #endregion

        #region Life cycle
        /// <summary>
        /// A null or empty track id means the playlist is created without a track. A null or empty
        /// url leaves the image view as the layout draws it.
        /// </summary>
        public void Load(string trackId, string imageUrl)
        {
            this.trackId = trackId;
            this.imageUrl = imageUrl;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.create_playlist, container, false);
            nameEditText = (EditText)view.FindViewById(Resource.Id.playlist_name_edittext_id);
            createButton = (TextView)view.FindViewById(Resource.Id.create_playlist_button_id);
            progressBar = (ProgressBar)view.FindViewById(Resource.Id.create_playlist_progressbar_id);
            var imageView = (ImageView)view.FindViewById(Resource.Id.playlist_imageview_id);

            nameEditText.Hint = localize.GetString("EnterChannelNameText");
            createButton.Text = localize.GetString("CreatePlayList");
            progressBar.Visibility = ViewStates.Gone;
            if (!string.IsNullOrEmpty(imageUrl))
            {
                Glide.With(DroidApplication.currentActivity).Load(imageUrl).Placeholder(Resource.Drawable.placeholder_channel).Into(imageView);
            }
            return view;
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            // Subscribed when the view is made and removed in OnDestroyView, so a view that is
            // built again does not get a second handler.
            createButton.Click += OnCreateClick;
        }

        public override void OnDestroyView()
        {
            base.OnDestroyView();
            createButton.Click -= OnCreateClick;
        }
        #endregion

        #region Actions
        private async void OnCreateClick(object sender, EventArgs e)
        {
            // Trim makes a name of spaces only count as empty. A null Text stays null and fails
            // the same check.
            var name = nameEditText.Text?.Trim();
            if (string.IsNullOrEmpty(name))
            {
                userDialogs.Alert(localize.GetString("ChannelNameMandatory"));
                return;
            }
            // Checked after the name, so an empty name gets its own alert even for a user who may
            // not create playlists.
            if (!premiumLogicManager.CanCreatePlaylist())
            {
                userDialogs.Alert(localize.GetString("NotAvailable"));
                return;
            }

            progressBar.Visibility = ViewStates.Visible;
            // Uses the profile colour, or the first entry of ColorsFactory.ColorList when there is
            // no profile.
            var playlist = await musicManager.CreatePlaylist(name, dataManager.Profile != null ? dataManager.Profile.Color : ColorsFactory.ColorList[0]);
            // True only when the playlist exists and either there is no track to add or adding it
            // succeeded; a null playlist skips the add call. If the playlist is created but the
            // add returns false, the user sees the error and stays on this screen.
            var created = playlist != null && (string.IsNullOrEmpty(trackId) || await musicManager.AddTrackToPlaylist(playlist.Id, trackId));
            // The view changes made after the awaits are posted to the current activity's UI
            // thread.
            DroidApplication.currentActivity.RunOnUiThread(() =>
            {
                progressBar.Visibility = ViewStates.Gone;
                if (!created)
                {
                    userDialogs.Alert(localize.GetString("SomethingWentWrong"));
                    return;
                }
                DroidApplication.currentActivity.SupportFragmentManager.PopBackStack();
                OnCloseParent?.Invoke(this, EventArgs.Empty);
            });
        }
        #endregion
    }
}
