/*
 * Hosts an Instagram login with no layout of its own. When its view is created, it resolves the
 * Instagram manager, starts login against the current activity, and forwards the manager's OnLogin
 * event to a view model. The subscription lasts from OnCreateView to OnDestroyView, so login
 * results reach the view model only while the fragment's view exists.
 */
using Android.OS;
using Android.Support.V4.App;
using Android.Views;
using Bellalix.Models.ServerConnection.Server;
using Bellalix.ServerConnection.InstagramConnection;
using Mivalor.Logic.DataLogic;
using System.Collections.Generic;using System.Linq;
using Bellalix.Models.Server.SocialMedia.Instagram;
using Mivalor.Droid.Views.OnBoarding.Login;
namespace Mivalor.Droid.ViewController.OnBoarding.SocialMedia
{
    public class InstagramLoginFragment : Fragment
    {
        /// <summary>
        /// Created in the constructor and public, so a host can reach it before the fragment is
        /// shown.
        /// </summary>
        public SocialLoginViewModel instagramLoginViewModel;
        IInstagramManager instagramManager;

        public InstagramLoginFragment() : base()
        {
            instagramLoginViewModel = new SocialLoginViewModel();
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            instagramManager = XLabs.Ioc.Resolver.Resolve<IInstagramManager>();
            instagramManager.Login(DroidApplication.currentActivity);
            SubscribeEvents();
            return base.OnCreateView(inflater, container, savedInstanceState);
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
        }

        public override void OnDestroyView()
        {
            base.OnDestroyView();
            UnsubscribeEvents();
        }

        void SubscribeEvents()
        {
            // Removing before adding keeps a single subscription if OnCreateView runs again on the
            // same fragment.
            instagramManager.OnLogin -= instagramLoginViewModel.InvokeOnLogin;
            instagramManager.OnLogin += instagramLoginViewModel.InvokeOnLogin;
        }

        void UnsubscribeEvents()
        {
            instagramManager.OnLogin -= instagramLoginViewModel.InvokeOnLogin;
        }

    }
}
