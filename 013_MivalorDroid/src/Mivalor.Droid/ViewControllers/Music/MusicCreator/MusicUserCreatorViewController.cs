/*
 * Shows the user's playlists. OnCreateView inflates MyPlaylistsLayout and hands it, with the track
 * id and image url stored by Load, to a MusicUserCreatorView, so Load must come first. Every
 * OnResume reloads that view with the data manager's MyPlaylist.
 */
using Android.OS;
using Android.Views;
using Mivalor.Droid.CustomControls.Helpers;
using Mivalor.Droid.Views.Music.MusicCreator;
using Mivalor.Logic.DataLogic;
using Mivalor.ViewControllers.Music.MusicCreator;

namespace Mivalor.Droid.ViewControllers.Music.MusicCreator
{
    public class MusicUserCreatorViewController : AnimationFragmentController, IMusicUserCreatorViewController
    {
        private readonly IDataManager dataManager;
        private MusicUserCreatorView musicUserCreatorView;
        private string trackId;
        private string imageUrl;

        public MusicUserCreatorViewController(IDataManager dataManager)
        {
            this.dataManager = dataManager;
        }

        public void Load(string trackId, string imageUrl)
        {
            this.trackId = trackId;
            this.imageUrl = imageUrl;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.MyPlaylistsLayout, container, false);
            musicUserCreatorView = new MusicUserCreatorView(view, trackId, imageUrl);
            return view;
        }

        public override void OnResume()
        {
            base.OnResume();
            // Reloaded on each resume rather than once, so changes made while another screen was
            // on top show when this one returns.
            musicUserCreatorView.Load(dataManager.MyPlaylist);
        }
    }
}
