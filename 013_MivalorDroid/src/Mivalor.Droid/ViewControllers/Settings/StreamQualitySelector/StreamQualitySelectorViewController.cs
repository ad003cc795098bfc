/*
 * Hosts the stream-quality settings screen. It inflates the layout and passes it, along with the
 * localizer and the services manager resolved from the container, to a StreamQualitySelectorView;
 * the controller holds no other logic.
 */
using Android.OS;
using Android.Support.V4.App;
using Android.Views;
using Bellalix.Utils.Tools;
using Mivalor.ViewControllers.Settings;
using XLabs.Ioc;
using Mivalor.Droid.Views.Settings.StreamQualitySelector;
using Bellalix.Services;

namespace Mivalor.Droid.ViewControllers.Settings.StreamQualitySelector
{
    public class StreamQualitySelectorViewController : Fragment, IStreamQualitySelectorViewController
    {
        View view;
        private StreamQualitySelectorView streamQualitySelectorView;

        private ILocalize localize;

        /// <summary>
        /// Resolves ILocalize from the container, so the fragment can also be created with no
        /// arguments, as the framework requires for recreating fragments.
        /// </summary>
        public StreamQualitySelectorViewController()
            : this(XLabs.Ioc.Resolver.Resolve<ILocalize>())
        {
        }

        public StreamQualitySelectorViewController(ILocalize localize)
        {
            this.localize = localize;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            view = inflater.Inflate(Resource.Layout.SettingsStreamQuality, container, false);

            streamQualitySelectorView = new StreamQualitySelectorView(view, localize, XLabs.Ioc.Resolver.Resolve<IServicesManager>());

            return view;
        }
    }
}
