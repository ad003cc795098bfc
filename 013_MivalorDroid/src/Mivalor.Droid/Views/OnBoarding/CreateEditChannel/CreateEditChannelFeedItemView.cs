/*
 * Wraps an inflated feed row used when creating or editing a channel. It finds the name field, the
 * network icon and the close/add button inside the given view, and it forwards button taps to
 * OnButtonPressed. SetView puts a hint in the name field and picks the network icon. In Add mode
 * the icon is gray and the button shows an add image; otherwise the icon is dark. Each image
 * change is posted to the UI thread of DroidApplication.currentActivity. SetEditText fills the
 * field with text instead of a hint.
 */
using Android.App;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using Bellalix.Models.Views;
using Mivalor.Factory;
using System;

namespace Mivalor.Droid.Views.OnBoarding.CreateEditChannel
{
    public class CreateEditChannelFeedItemView
    {
        private readonly View view;
        private readonly EditText feedName;
        private readonly ImageView feedIcon;
        private readonly ImageView closeAddFeedIcon;
        private readonly RelativeLayout closeAddFeedButton;

        /// <summary>
        /// Holds the last value set through Visibility. It starts as default(ViewStates), which is
        /// Visible, and it is not refreshed if the root view's visibility is changed elsewhere.
        /// </summary>
        private ViewStates visibility;
        /// <summary>
        /// Setting this applies the state to the whole row root, so the field, the icon and the
        /// button hide or show together. Reading it returns the cached value.
        /// </summary>
        public ViewStates Visibility
        {
            get { return visibility; }
            set
            {
                view.Visibility = value;
                visibility = value;
            }
        }

        /// <summary>
        /// Receives the original sender and event args on each click of the close/add button.
        /// </summary>
        public EventHandler OnButtonPressed;

        /// <summary>
        /// Expects a view whose layout contains the four ids below. Each cast throws if the view
        /// found has a different type.
        /// </summary>
        public CreateEditChannelFeedItemView(View view)
        {
            this.view = view;

            feedName = (EditText)this.view.FindViewById(Resource.Id.feedName);
            feedIcon = (ImageView)this.view.FindViewById(Resource.Id.feedIcon);
            closeAddFeedIcon = (ImageView)this.view.FindViewById(Resource.Id.closeAddFeedIcon);
            closeAddFeedButton = (RelativeLayout)this.view.FindViewById(Resource.Id.closeAddFeedButton);

            // The lambda reads OnButtonPressed at click time, so handlers attached after
            // construction still get clicks.
            closeAddFeedButton.Click += delegate (object sender, EventArgs e) { OnButtonPressed(sender, e); };
        }

        /// <summary>
        /// The hint is set directly on the calling thread, but image changes are queued with
        /// RunOnUiThread, so they can land after this returns. Example: Twitter with
        /// FeedIconType.Add shows ic_add_white on the button and ic_twitter_gray as the icon.
        /// Twitter with any other icon type shows ic_twitter_dark and leaves the button image as it
        /// was.
        /// </summary>
        public void SetView(SocialNetworkType socialNetworkType, FeedIconType feedIconType, string resourceStringName, bool upperCase = false)
        {
            SetEditTextHint(resourceStringName, upperCase);

            if (feedIconType == FeedIconType.Add)
            {
                ((Activity)DroidApplication.currentActivity).RunOnUiThread(() =>
                {
                    closeAddFeedIcon.SetImageResource(Resource.Drawable.ic_add_white);
                });

                // A network type outside these four cases leaves the feed icon as it was.
                switch (socialNetworkType)
                {
                    case SocialNetworkType.Facebook:
                        ((Activity)DroidApplication.currentActivity).RunOnUiThread(() =>
                        {
                            feedIcon.SetImageResource(Resource.Drawable.ic_facebook_gray);
                        });
                        break;

                    case SocialNetworkType.Twitter:
                        ((Activity)DroidApplication.currentActivity).RunOnUiThread(() =>
                        {
                            feedIcon.SetImageResource(Resource.Drawable.ic_twitter_gray);
                        });
                        break;

                    case SocialNetworkType.Instagram:
                        ((Activity)DroidApplication.currentActivity).RunOnUiThread(() =>
                        {
                            feedIcon.SetImageResource(Resource.Drawable.ic_instagram_gray);
                        });
                        break;

                    case SocialNetworkType.Youtube:
                        ((Activity)DroidApplication.currentActivity).RunOnUiThread(() =>
                        {
                            feedIcon.SetImageResource(Resource.Drawable.ic_youtube_grey);
                        });
                        break;
                }
            }
            else
            {
                switch (socialNetworkType)
                {
                    case SocialNetworkType.Facebook:
                        ((Activity)DroidApplication.currentActivity).RunOnUiThread(() =>
                        {
                            feedIcon.SetImageResource(Resource.Drawable.ic_facebook_dark);
                        });
                        break;

                    case SocialNetworkType.Twitter:
                        ((Activity)DroidApplication.currentActivity).RunOnUiThread(() =>
                        {
                            feedIcon.SetImageResource(Resource.Drawable.ic_twitter_dark);
                        });
                        break;

                    case SocialNetworkType.Instagram:
                        ((Activity)DroidApplication.currentActivity).RunOnUiThread(() =>
                        {
                            feedIcon.SetImageResource(Resource.Drawable.ic_instagram_dark);
                        });
                        break;

                    case SocialNetworkType.Youtube:
                        ((Activity)DroidApplication.currentActivity).RunOnUiThread(() =>
                        {
                            feedIcon.SetImageResource(Resource.Drawable.ic_youtube_dark);
                        });
                        break;
                }
            }
        }
        
        /// <summary>
        /// Replaces the field's text and sets the font. When upperCase is true the text is
        /// upper-cased with the current culture, so "my feed" becomes "MY FEED".
        /// </summary>
        public void SetEditText(string resourceStringName, bool upperCase = false)
        {
            TypefaceStyle tfs = TypefaceStyle.Normal;
            feedName.SetTypeface(Factory.Fonts.Get(FontType.MuseoSans500), tfs);

            feedName.Text = resourceStringName;

            if (upperCase)
                feedName.Text = feedName.Text.ToUpper();
        }

        /// <summary>
        /// Uses the same font and upper-case rule as SetEditText, but writes the hint shown while
        /// the field is empty, so any typed text stays.
        /// </summary>
        private void SetEditTextHint(string resourceStringName, bool upperCase = false)
        {
            TypefaceStyle tfs = TypefaceStyle.Normal;
            feedName.SetTypeface(Factory.Fonts.Get(FontType.MuseoSans500), tfs);

            feedName.Hint = resourceStringName;

            if (upperCase)
                feedName.Hint = feedName.Hint.ToUpper();
        }
    }
}
