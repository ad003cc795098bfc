/*
 * Registers the Android implementations in a Ninject kernel. The file stream creator is bound
 * first, then the shared server connection registrations run, then the social login and the
 * Facebook, Instagram and Twitter manager renderers are bound. Ninject fills each renderer's
 * constructor arguments from this same kernel, including the bound ISocialLogin.
 */
using Bellalix.ServerConnection.Droid.Operations;
using Bellalix.ServerConnection.Droid.TwitterConnection;
using Bellalix.ServerConnection.FacebookConnection;
using Bellalix.ServerConnection.InstagramConnection;
using Bellalix.ServerConnection.Operations;
using Bellalix.ServerConnection.TwitterConnection;
using Ninject;
using FenlaFen.ServerConnection.Droid.InstagramConnection;
using FenlaFen.ServerConnection.Droid.FacebookConnection;

namespace Bellalix.ServerConnection.Droid
{
    public static class ServerConnectionDroidRegistrationManager
    {
        public static void Register(StandardKernel currentKernel)
        {
            currentKernel.Bind<IFileStreamCreator>()
                         .To<FileStreamCreator>();

            ServerConnectionRegistrationManager.Register(currentKernel);

            // No scope is given, so under Ninject's default transient behaviour each manager that
            // is resolved gets its own SocialLogin instance.
            currentKernel.Bind<ISocialLogin>()
                         .To<SocialLogin>();

            currentKernel.Bind<IFacebookManager>()
                         .To<FacebookManagerRenderer>();

            currentKernel.Bind<IInstagramManager>()
                         .To<InstagramManagerRenderer>();

            currentKernel.Bind<ITwitterManager>()
                         .To<TwitterManagerRenderer>();
        }
    }
}
