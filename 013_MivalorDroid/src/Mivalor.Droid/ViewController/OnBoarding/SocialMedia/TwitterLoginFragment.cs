/*
 * Hosts a Twitter login with no layout of its own. On view creation, it resolves the Twitter
 * manager, starts login with the fragment's context, and forwards the manager's OnLogin event to a
 * view model until OnDestroyView removes the handler.
 */
using Android.Content;
using Android.OS;
using Android.Support.V4.App;
using Android.Views;
using Bellalix.Models.ServerConnection.Server;
using Bellalix.Models.Server.SocialMedia.Twitter;
using Bellalix.ServerConnection.TwitterConnection;
using Mivalor.Droid.Views.OnBoarding.Login;
using Mivalor.Logic.DataLogic;

namespace Mivalor.Droid.ViewController.OnBoarding.SocialMedia
{
    public class TwitterLoginFragment : Fragment
    {
        /// <summary>
        /// Created in the constructor, before any view exists, so it is available as soon as the
        /// fragment is.
        /// </summary>
        public SocialLoginViewModel twitterLoginViewModel;
        ITwitterManager twitterManager;

        public TwitterLoginFragment() : base()
        {
            twitterLoginViewModel = new SocialLoginViewModel();
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            twitterManager = XLabs.Ioc.Resolver.Resolve<ITwitterManager>();
            twitterManager.Login(this.Context);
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
            // Removing first means that repeated view creation leaves exactly one handler
            // attached.
            twitterManager.OnLogin -= twitterLoginViewModel.InvokeOnLogin;
            twitterManager.OnLogin += twitterLoginViewModel.InvokeOnLogin;
        }

        void UnsubscribeEvents()
        {
            twitterManager.OnLogin -= twitterLoginViewModel.InvokeOnLogin;
        }

    }
}
