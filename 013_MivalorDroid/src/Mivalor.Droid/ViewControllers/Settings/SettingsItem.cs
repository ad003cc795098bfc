using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace Mivalor.Droid.ViewControllers.Settings
{
    /// <summary>
    /// Row model for the settings list. The label starts empty and imageView starts null until the
    /// caller sets them.
    /// </summary>
    public class SettingsItem

    {
        /// <summary>
        /// Gets or sets the setting label.
        /// </summary>
        /// <value>The setting label.</value>
        public string settingsLabel { get; set; }
        /// <summary>
        /// Gets or sets the image view.
        /// </summary>
        /// <value>The image view.</value>
        public ImageView imageView { get; set;
    }
        public SettingsItem()
        {
            settingsLabel = "";
            imageView = null;
        }

    }

}
