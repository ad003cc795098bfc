/*
 * Lets the user pick low or high streaming quality and applies it to the player. On construction
 * it makes sure a stored setting exists, defaulting to Low, wires the back button and both radio
 * buttons, styles and localizes the labels, and checks the button that matches the stored value. A
 * tap saves the choice into Mivalor.Logic.Settings.StreamQuality, re-syncs both buttons and sets
 * the player's bit rate from the saved value. The setting holds the name of an AudioQualityType
 * member, so every comparison is a string comparison against that name.
 */
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Views;
using Android.Widget;
using Android.Graphics;
using Bellalix.Services;
using Bellalix.Utils.Tools;
using Mivalor.Logic;
using Mivalor.ViewControllers.Settings;
using Java.Lang;
using XLabs.Ioc;
using Bellalix.Services.Player.Droid;
using Bellalix.Services.Player;
using Mivalor.Droid.Factory;
using Mivalor.Factory;
using Bellalix.Services.Droid.AudioPlayerServices;

namespace Mivalor.Droid.Views.Settings.StreamQualitySelector
{
    public class StreamQualitySelectorView
    {
        private View view;
        private RadioButton lowRadioButton, hightRadioButton;
        private ImageView backButton;
        private TextView titleHeader;
        private ILocalize localize;
        private string defaulQuality;
        private TextView lowTitleTextView;
        private TextView lowDescriptionTextView;
        private TextView lowSpeedTextView;
        private TextView highTitleTextView;
        private TextView highDescriptionTextView;
        private TextView highSpeedTextView;

        public StreamQualitySelectorView(View view, ILocalize localize, IServicesManager servicesManager)
        {
            this.view = view;
            this.localize = localize;

            defaulQuality = Mivalor.Logic.Settings.StreamQuality;
            // A null, empty or whitespace setting is treated as Low and written back, so later
            // reads and UpdateStreamQuality see a real value.
            if (string.IsNullOrWhiteSpace(defaulQuality))
            {
                defaulQuality = AudioQualityType.Low.ToString();
                Mivalor.Logic.Settings.StreamQuality = AudioQualityType.Low.ToString();
            }

            lowRadioButton = (RadioButton)view.FindViewById(Resource.Id.lowRadioButton);
            hightRadioButton = (RadioButton)view.FindViewById(Resource.Id.hightRadioButton);

            titleHeader = (TextView)view.FindViewById(Resource.Id.titleHeader);
            backButton = (ImageView)view.FindViewById(Resource.Id.backButton);
            backButton.Click += (s, a) =>
            {
                DroidApplication.currentActivity.SupportFragmentManager.PopBackStack();
            };
            // Click rather than CheckedChange is used, so only user taps save; checking a button
            // from UpdateStreamQuality does not call back into SaveStreamQuality.
            lowRadioButton.Click += (sender, e) =>
            {
                SaveStreamQuality(AudioQualityType.Low.ToString());
            };
            hightRadioButton.Click += (sender, e) =>
            {
                SaveStreamQuality(AudioQualityType.High.ToString());
            };

            lowTitleTextView = this.view.FindViewById<TextView>(Resource.Id.low_title_textview_id);
            lowDescriptionTextView = this.view.FindViewById<TextView>(Resource.Id.low_desc_textview_id);
            lowSpeedTextView = this.view.FindViewById<TextView>(Resource.Id.low_speed_textview_id);

            highTitleTextView = this.view.FindViewById<TextView>(Resource.Id.high_title_textview_id);
            highDescriptionTextView = this.view.FindViewById<TextView>(Resource.Id.high_desc_textview_id);
            highSpeedTextView = this.view.FindViewById<TextView>(Resource.Id.high_speed_textview_id);

            // UpdateStreamQuality comes after the lookups because it needs both radio buttons.
            this.InitComponents();
            UpdateStreamQuality();
        }

        /// <summary>
        /// The radio labels use the small and large keys; option titles get the bold style and all
        /// other labels the normal one, all with the regular font.
        /// </summary>
        private void InitComponents()
        {
            TypefaceStyle typefaceStyle = TypefaceStyle.Normal;
            TypefaceStyle typefaceStyleBold = TypefaceStyle.Bold;

            lowRadioButton.SetTypeface(Fonts.Get(Mivalor.Factory.FontType.Regular), typefaceStyle);
            hightRadioButton.SetTypeface(Fonts.Get(Mivalor.Factory.FontType.Regular), typefaceStyle);

            lowRadioButton.Text = localize.GetString("small");
            hightRadioButton.Text = localize.GetString("large");
            titleHeader.Text = localize.GetString("StreamQuality");

            lowTitleTextView.SetTypeface(Fonts.Get(Mivalor.Factory.FontType.Regular), typefaceStyleBold);
            highTitleTextView.SetTypeface(Fonts.Get(Mivalor.Factory.FontType.Regular), typefaceStyleBold);
            lowDescriptionTextView.SetTypeface(Fonts.Get(Mivalor.Factory.FontType.Regular), typefaceStyle);
            lowSpeedTextView.SetTypeface(Fonts.Get(Mivalor.Factory.FontType.Regular), typefaceStyle);
            highDescriptionTextView.SetTypeface(Fonts.Get(Mivalor.Factory.FontType.Regular), typefaceStyle);
            highSpeedTextView.SetTypeface(Fonts.Get(Mivalor.Factory.FontType.Regular), typefaceStyle);

            lowTitleTextView.Text = localize.GetString("AudioStremQualityLowTitle");
            highTitleTextView.Text = localize.GetString("AudioStremQualityHighTitle");
            lowDescriptionTextView.Text = localize.GetString("AudioStremQualityLowDesc");
            lowSpeedTextView.Text = localize.GetString("AudioStremQualityLowExplanation");
            highDescriptionTextView.Text = localize.GetString("AudioStremQualityHighDesc");
            highSpeedTextView.Text = localize.GetString("AudioStremQualityHighExplanation");
        }

        /// <summary>
        /// The setting is written first and then read back to choose the bit rate, so the stored
        /// value decides it: Low gives SetBitRate("96") and any other value gives "256". The player
        /// is reached through the XLabs resolver and cast to the concrete
        /// AudioPlayerRegistrationManager and AudioPlayer types, which these casts expect to be
        /// registered.
        /// </summary>
        private void SaveStreamQuality(string streamQuality)
        {
            Mivalor.Logic.Settings.StreamQuality = streamQuality;
            UpdateStreamQuality();

            if (Mivalor.Logic.Settings.StreamQuality == AudioQualityType.Low.ToString())
            {
                ((AudioPlayer)(XLabs.Ioc.Resolver.Resolve<IAudioPlayerRegistrationManager>() as AudioPlayerRegistrationManager).AudioPlayer()).SetBitRate("96");
            }
            else
            {
                ((AudioPlayer)(XLabs.Ioc.Resolver.Resolve<IAudioPlayerRegistrationManager>() as AudioPlayerRegistrationManager).AudioPlayer()).SetBitRate("256");
            }
        }
        /// <summary>
        /// Maps the stored setting to an index, 0 for Low and 1 for anything else, then checks the
        /// button at that index and unchecks the other. For example, a stored High gives pos 1, so
        /// the low button is unchecked and the high one checked.
        /// </summary>
        private void UpdateStreamQuality()
        {
            RadioButton[] options = { lowRadioButton, hightRadioButton};
            int pos;
            if (Mivalor.Logic.Settings.StreamQuality == AudioQualityType.Low.ToString())
            {
                pos = 0;
            }
            else
            {
                pos = 1;
            }
            
            for (var i = 0; i < options.Length; i++)
            {
                var selected = i == pos;
                var option = options[i];
                // selected and option are declared inside the loop, so each posted action captures
                // its own pair; the changes run later on the UI thread, not before this method
                // returns.
                DroidApplication.currentActivity.RunOnUiThread(() =>
                {
                    option.Checked = selected;
                });
            }
        }
    }
}
