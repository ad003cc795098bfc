/*
 * Drives the offline settings screen: it wraps an inflated layout, gives every label the regular
 * font and a localized string, and turns user choices into callbacks. Taps in the download group
 * become OnDownloadTypeChange with WifiOnly or Always, taps in the audio group become
 * OnAudioQualityChange with Low or High, and the clear row raises OnClear. The owner pushes stored
 * values back in through SetDownloadRadioGroup, SetAudioRadioGroup and SetStorageText. Because
 * checking a button also fires its group's listener, those setters can echo a value straight back
 * through the callbacks.
 */
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Views;
using Android.Widget;
using Android.Graphics;
using System;
using Mivalor.Droid.Factory;
using Mivalor.Factory;
using Bellalix.Models.Download;
using Bellalix.Utils.Tools;

namespace Mivalor.Droid.Views.Settings.Offline
{
    public class SettingsOfflineView
    {
        /// <summary>
        /// Plain public delegate fields rather than events, so assigning with = replaces any
        /// earlier handler and outside code can invoke them directly.
        /// </summary>
        public EventHandler<DownloadWhen> OnDownloadTypeChange;
        public EventHandler<DownloadQuality> OnAudioQualityChange;
        public EventHandler OnClear;

        private View view;
        private ILocalize localize;
        private TextView titleHeader;
        private ImageView backButton;
        private TextView storageUsedTextView;
        private TextView downloadTitle;
        private RadioButton wifiRadioButton;
        private RadioButton alwaysRadioButton;
        private TextView audioQualityTitle;
        private RadioButton lowRadioButton;
        private RadioButton highRadioButton;
        private RadioGroup downloadRadioGroup;
        private RadioGroup audioRadioGroup;
        private TextView wifiTitleTextView;
        private TextView wifiDescriptionTextView;
        private TextView alwaysTitleTextView;
        private TextView alwaysDescriptionTextView;
        private RelativeLayout clearButton;
        private TextView clearTitleTextView;
        private TextView audioDownloadLowTitleTextView;
        private TextView audioDownloadLowDescTextView;
        private TextView audioDownloadLowSpeedTextView;
        private TextView audioDownloadHighTitleTextView;
        private TextView audioDownloadHighDescTextView;
        private TextView audioDownloadHighSpeedTextView;

        /// <summary>
        /// Each id looked up here is dereferenced right away or in InitComponents, so the layout
        /// has to contain all of them.
        /// </summary>
        public SettingsOfflineView(View view, ILocalize localize)
        {
            this.view = view;
            this.localize = localize;

            this.titleHeader = this.view.FindViewById<TextView>(Resource.Id.titleHeader);
            this.backButton = this.view.FindViewById<ImageView>(Resource.Id.backButton);
            this.storageUsedTextView = this.view.FindViewById<TextView>(Resource.Id.storage_used_textview_id);
            this.downloadTitle = this.view.FindViewById<TextView>(Resource.Id.downloadTitle);
            this.wifiRadioButton = this.view.FindViewById<RadioButton>(Resource.Id.wifiRadioButton);
            this.alwaysRadioButton = this.view.FindViewById<RadioButton>(Resource.Id.alwaysRadioButton);
            this.audioQualityTitle = this.view.FindViewById<TextView>(Resource.Id.audioQualityTitle);
            this.lowRadioButton = this.view.FindViewById<RadioButton>(Resource.Id.lowRadioButton);
            this.highRadioButton = this.view.FindViewById<RadioButton>(Resource.Id.highRadioButton);
            this.clearTitleTextView = this.view.FindViewById<TextView>(Resource.Id.clearTitle);

            // Goes back by popping the fragment back stack of DroidApplication.currentActivity,
            // not of any fragment that owns this view.
            this.backButton.Click += (s, a) =>
            {
                DroidApplication.currentActivity.SupportFragmentManager.PopBackStack();
            };

            this.downloadRadioGroup = this.view.FindViewById<RadioGroup>(Resource.Id.downloadRadioGroup);
            // The group handlers are attached before anything is checked, so later calls to the
            // Set*RadioGroup methods pass through them as well.
            this.downloadRadioGroup.CheckedChange += DownloadRadioGroupCheckedChange;
            
            this.audioRadioGroup = this.view.FindViewById<RadioGroup>(Resource.Id.audioRadioGroup);
            this.audioRadioGroup.CheckedChange += AudioRadioGroupCheckedChange;

            this.wifiTitleTextView = this.view.FindViewById<TextView>(Resource.Id.wifi_title_textview_id);
            this.wifiDescriptionTextView = this.view.FindViewById<TextView>(Resource.Id.wifi_description_textview_id);

            this.alwaysTitleTextView = this.view.FindViewById<TextView>(Resource.Id.always_title_textview_id);
            this.alwaysDescriptionTextView = this.view.FindViewById<TextView>(Resource.Id.always_description_textview_id);

            this.clearButton = view.FindViewById<RelativeLayout>(Resource.Id.clear_relative_layout_id);
            this.clearButton.Click += (sender, e) =>
            {
                OnClear(sender, e);
            };

            this.audioDownloadLowTitleTextView = this.view.FindViewById<TextView>(Resource.Id.audio_download_low_title_textview_id);
            this.audioDownloadLowDescTextView = this.view.FindViewById<TextView>(Resource.Id.audio_download_low_description_textview_id);
            this.audioDownloadLowSpeedTextView = this.view.FindViewById<TextView>(Resource.Id.audio_download_low_speed_textview_id);

            this.audioDownloadHighTitleTextView = this.view.FindViewById<TextView>(Resource.Id.audio_download_high_title_textview_id);
            this.audioDownloadHighDescTextView = this.view.FindViewById<TextView>(Resource.Id.audio_download_high_description_textview_id);
            this.audioDownloadHighSpeedTextView = this.view.FindViewById<TextView>(Resource.Id.audio_download_high_speed_textview_id);

            // InitComponents runs last because it touches every field assigned above.
            this.InitComponents();
        }

        /// <summary>
        /// Selects the button for the stored choice; any other enum value leaves the group
        /// unchanged. Checking a button makes the group raise CheckedChange when the selection
        /// actually changes, so this can call OnDownloadTypeChange with the same value.
        /// </summary>
        public void SetDownloadRadioGroup(DownloadWhen downloadWhen)
        {
            switch (downloadWhen)
            {
                case DownloadWhen.WifiOnly:
                    this.wifiRadioButton.Checked = true;
                    break;

                case DownloadWhen.Always:
                    this.alwaysRadioButton.Checked = true;
                    break;
            }
        }

        /// <summary>
        /// Mirrors SetDownloadRadioGroup for audio quality: Low and High map to their buttons, any
        /// other value leaves the group as it is, and a real change in selection also reaches
        /// OnAudioQualityChange.
        /// </summary>
        public void SetAudioRadioGroup(DownloadQuality downloadQuality)
        {
            switch (downloadQuality)
            {
                case DownloadQuality.Low:
                    this.lowRadioButton.Checked = true;
                    break;

                case DownloadQuality.High:
                    this.highRadioButton.Checked = true;
                    break;
            }
        }

        /// <summary>
        /// Replaces the text InitComponents set with the localized StorageUse prefix followed by
        /// the size in the current culture's N0 format; for example 1234 gives the prefix then
        /// "1,234 MB" in an English culture. The number is printed as given, with no unit
        /// conversion.
        /// </summary>
        public void SetStorageText(long storageSize)
        {
            this.storageUsedTextView.Text = $"{localize.GetString("StorageUse")}{storageSize:N0} MB";
        }

        /// <summary>
        /// Fonts are applied first, then texts. Each option title gets the bold style, while
        /// descriptions, speeds, headers and radio labels get the normal one, all with the regular
        /// font.
        /// </summary>
        private void InitComponents()
        {
            SetTextType(this.titleHeader);
            SetTextType(this.storageUsedTextView);
            SetTextType(this.downloadTitle);
            SetTextType(this.wifiRadioButton);
            SetTextType(this.alwaysRadioButton);
            SetTextType(this.audioQualityTitle);
            SetTextType(this.lowRadioButton);
            SetTextType(this.highRadioButton);
            SetTextType(this.clearTitleTextView);

            SetTextTypeBold(this.wifiTitleTextView);
            SetTextType(this.wifiDescriptionTextView);

            SetTextTypeBold(this.alwaysTitleTextView);
            SetTextType(this.alwaysDescriptionTextView);

            SetTextTypeBold(this.audioDownloadLowTitleTextView);
            SetTextType(this.audioDownloadLowDescTextView);
            SetTextType(this.audioDownloadLowSpeedTextView);

            SetTextTypeBold(this.audioDownloadHighTitleTextView);
            SetTextType(this.audioDownloadHighDescTextView);
            SetTextType(this.audioDownloadHighSpeedTextView);

            this.titleHeader.Text = localize.GetString("OfflineTitle");
            // Initial label only; SetStorageText later overwrites it using a different key plus
            // the size.
            this.storageUsedTextView.Text = localize.GetString("OfflineStorageUsed");
            this.downloadTitle.Text = localize.GetString("OfflineDownloadTitle");
            this.wifiRadioButton.Text = localize.GetString("OfflineWifiOption");
            this.alwaysRadioButton.Text = localize.GetString("OfflineAlwaysOption");
            this.audioQualityTitle.Text = localize.GetString("OfflineQualityTitle");
            this.lowRadioButton.Text = localize.GetString("OfflineLowOption");
            this.highRadioButton.Text = localize.GetString("OfflineHighOption");
            this.clearTitleTextView.Text = localize.GetString("OfflineClearButton");

            this.wifiTitleTextView.Text = localize.GetString("OfflineWifiTitle");
            this.wifiDescriptionTextView.Text = localize.GetString("OfflineWifiDescription");

            this.alwaysTitleTextView.Text = localize.GetString("OfflineAlwaysTitle");
            this.alwaysDescriptionTextView.Text = localize.GetString("OfflineAlwaysDescription");

            this.audioDownloadLowTitleTextView.Text = localize.GetString("OfflineLowTitle");
            this.audioDownloadLowDescTextView.Text = localize.GetString("OfflineLowDescription");
            this.audioDownloadLowSpeedTextView.Text = localize.GetString("OfflineLowSpeed");

            this.audioDownloadHighTitleTextView.Text = localize.GetString("OfflineHighTitle");
            this.audioDownloadHighDescTextView.Text = localize.GetString("OfflineHighDescription");
            this.audioDownloadHighSpeedTextView.Text = localize.GetString("OfflineHighSpeed");
        }

        /// <summary>
        /// Both SetTextType overloads set the regular font in normal style. The RadioButton
        /// overload is picked at compile time for the radio fields, and SetTextTypeBold differs
        /// only in using the bold style.
        /// </summary>
        private void SetTextType(TextView textView)
        {
            TypefaceStyle typefaceStyle = TypefaceStyle.Normal;

            textView.SetTypeface(Fonts.Get(FontType.Regular), typefaceStyle);
        }

        private void SetTextTypeBold(TextView textView)
        {
            TypefaceStyle typefaceStyle = TypefaceStyle.Bold;

            textView.SetTypeface(Fonts.Get(FontType.Regular), typefaceStyle);
        }

        private void SetTextType(RadioButton radioButton)
        {
            TypefaceStyle typefaceStyle = TypefaceStyle.Normal;

            radioButton.SetTypeface(Fonts.Get(FontType.Regular), typefaceStyle);
        }

        private void DownloadRadioGroupCheckedChange(object sender, RadioGroup.CheckedChangeEventArgs eventArgs)
        {
            // The group reports only a view id, so the button is found again in the root view and
            // compared by reference with the known fields. When the group is cleared the id is -1,
            // the lookup yields null and no callback runs; ids of any other buttons are ignored
            // the same way.
            RadioButton radioButton = (RadioButton)this.view.FindViewById(eventArgs.CheckedId);

            if (radioButton == this.wifiRadioButton)
            {
                OnDownloadTypeChange(sender, DownloadWhen.WifiOnly);
            }
            else if (radioButton == this.alwaysRadioButton)
            {
                OnDownloadTypeChange(sender, DownloadWhen.Always);
            }
        }

        /// <summary>
        /// Mirrors the download handler for the audio group, mapping the low button to
        /// DownloadQuality.Low and the high button to DownloadQuality.High.
        /// </summary>
        private void AudioRadioGroupCheckedChange(object sender, RadioGroup.CheckedChangeEventArgs eventArgs)
        {
            RadioButton radioButton = (RadioButton)this.view.FindViewById(eventArgs.CheckedId);

            if (radioButton == this.lowRadioButton)
            {
                OnAudioQualityChange(sender, DownloadQuality.Low);
            }
            else if (radioButton == this.highRadioButton)
            {
                OnAudioQualityChange(sender, DownloadQuality.High);
            }
        }
    }
}
