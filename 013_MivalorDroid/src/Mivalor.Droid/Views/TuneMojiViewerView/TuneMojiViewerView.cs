/*
 * Builds the share screen for a tunemoji. A TextureView is shown for the video, and each share
 * button raises OnButtonClick with its ButtonClicked value, while tapping the background goes
 * back. At construction the current activity's window is captured, shrunk to 30%, blurred with the
 * RenderScript blur intrinsic at radius 25 and set as the background, so the screen appears over a
 * blurred copy of what was showing before.
 */
using System;
using Android.App;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Renderscripts;
using Android.Views;
using Android.Widget;
using Android.Util;
using Refractored.Controls;
using Android.Media;
using Java.IO;

namespace Mivalor.Droid.Views.TuneMojiViewerView
{
    public class TuneMojiViewerView
    {
        private View view;
        public TextureView videoView { get; set; }
        private ImageView backgroundImageView;
        private ImageView facebookMessengerButton;
        private ImageView messageButton;
        private ImageView whatsappButton;
        private ImageView lineButton;
        private TextView linkButton;
        private ImageView kikButton;

        /// <summary>
        /// Invoked without a null check, so a handler must be attached before any share button is
        /// tapped.
        /// </summary>
        public EventHandler<ButtonClicked> OnButtonClick;

        /// <summary>
        /// The Kik and Line buttons are looked up and wired only when their flags are true;
        /// otherwise their fields stay null.
        /// </summary>
        public TuneMojiViewerView(View view, bool kikButtonVisible= false, bool lineButtonVisible= false)
        {
            this.view = view;
            this.videoView = view.FindViewById<TextureView>(Resource.Id.videoView);
            this.backgroundImageView = view.FindViewById<ImageView>(Resource.Id.background_imageview_id);
            this.facebookMessengerButton = view.FindViewById<ImageView>(Resource.Id.messengerFacebookButton);
            this.messageButton = view.FindViewById<ImageView>(Resource.Id.messageButton);
            this.whatsappButton = view.FindViewById<ImageView>(Resource.Id.whatsapButton);
            this.linkButton = view.FindViewById<TextView>(Resource.Id.linkButton);

            if(kikButtonVisible)
            {
                this.kikButton = view.FindViewById<ImageView>(Resource.Id.kikButton);
                this.kikButton.Click += (object sender, EventArgs e) =>
                {
                    this.OnButtonClick(this, ButtonClicked.KikButton);
                };
            }

            if(lineButtonVisible)
            {
                this.lineButton = view.FindViewById<ImageView>(Resource.Id.lineButton);
                this.lineButton.Click += (object sender, EventArgs e) =>
                {
                    this.OnButtonClick(this, ButtonClicked.LineButton);
                };
            }

            this.videoView.Visibility = ViewStates.Visible;

            this.backgroundImageView.Click += (object sender, EventArgs e) =>
            {
                DroidApplication.currentActivity.OnBackPressed();
            };

            this.facebookMessengerButton.Click += (object sender, EventArgs e) =>
            {
                this.OnButtonClick(this, ButtonClicked.FacebookButton);
            };

            this.messageButton.Click += (object sender, EventArgs e) =>
            {
                this.OnButtonClick(this, ButtonClicked.MessageButton);
            };

            this.whatsappButton.Click += (object sender, EventArgs e) =>
            {
                this.OnButtonClick(this, ButtonClicked.WhatsappButton);
            };

            this.linkButton.Click += (object sender, EventArgs e) =>
            {
                this.OnButtonClick(this, ButtonClicked.LinkButton);
            };

            // Runs while the constructor executes, so the blur captures whatever the current
            // activity's window shows at that moment.
            DisplayBlurredImage(25);
        }

        /// <summary>
        /// The radius is clamped to 1–25 inside CreateBlurredImage before the blur runs.
        /// </summary>
        public void DisplayBlurredImage(int radius)
        {
            Bitmap blurredImage = CreateBlurredImage(radius);
            BitmapDrawable backgroundImage = new BitmapDrawable(DroidApplication.currentActivity.Resources, blurredImage);
            this.backgroundImageView.SetBackgroundDrawable(backgroundImage);
        }

        /// <summary>
        /// Captures the decor view through its drawing cache and crops off the status bar, whose
        /// height is taken from the visible frame's top edge. For example, a 1080×1920 display with
        /// frame.Top = 63 yields a 1080×1857 bitmap that starts at y = 63.
        /// </summary>
        private Bitmap TakeScreenShot(Activity activity)
        {
            View v1 = activity.Window.DecorView;
            v1.DrawingCacheEnabled = true;
            v1.BuildDrawingCache();
            Bitmap bmp = v1.DrawingCache;
            Rect frame = new Rect();

            activity.Window.DecorView.GetWindowVisibleDisplayFrame(frame);
            int statusBarHeight = frame.Top;
            int width = activity.WindowManager.DefaultDisplay.Width;
            int height = activity.WindowManager.DefaultDisplay.Height;

            Bitmap bmp2 = Bitmap.CreateBitmap(bmp, 0, statusBarHeight, width, height - statusBarHeight);
            this.view.DestroyDrawingCache();
            v1.DrawingCacheEnabled = false;

            return bmp2;
        }

        private Bitmap CreateBlurredImage(int radius)
        {
            // Clamps to 1–25, the range accepted by the RenderScript blur intrinsic: 0 or less
            // becomes 1, and 40 becomes 25.
            if (radius <= 0)
            {
                radius = 1;
            }
            else if (radius > 25 )
            {
                radius = 25;
            }

            // A scale of 0.3 cuts the pixel count to about 9%: a 1080×1857 capture becomes 324×557
            // (1857 × 0.3 = 557.1, rounded).
            float scaleFactor = 0.3f;

            Bitmap bitmapSource = TakeScreenShot(DroidApplication.currentActivity);

            int width = (int)System.Math.Round(bitmapSource.Width * scaleFactor);
            int height = (int)System.Math.Round(bitmapSource.Height * scaleFactor);

            // Passing false for filter scales without bilinear filtering.
            Bitmap scaledBitmap = Bitmap.CreateScaledBitmap(bitmapSource, width, height, false);
            // result is a copy of the scaled bitmap with the same size; it only serves as the
            // destination for the blurred pixels.
            Bitmap result = Bitmap.CreateBitmap(scaledBitmap);

            //use to render the Blur
            RenderScript script = RenderScript.Create(DroidApplication.currentActivity.ApplicationContext);

            //set source input
            Allocation input = Allocation.CreateFromBitmap(script, scaledBitmap, Allocation.MipmapControl.MipmapFull, AllocationUsage.Script);

            Allocation output = Allocation.CreateTyped(script, input.Type);

            // The element describes four unsigned 8-bit channels per pixel for the blur input and
            // output.
            var blurScript = ScriptIntrinsicBlur.Create(script, Element.U8_4(script));

            blurScript.SetInput(input);

            blurScript.SetRadius(radius);

            // ForEach writes the blurred pixels into output, and CopyTo then moves them into the
            // result bitmap.
            blurScript.ForEach(output);

            output.CopyTo(result);

            //free memory

            script.Destroy();

            // The returned bitmap is still at 30% size; set as a background drawable, it is
            // stretched to fill the image view.
            return result;
        }


    }


}
