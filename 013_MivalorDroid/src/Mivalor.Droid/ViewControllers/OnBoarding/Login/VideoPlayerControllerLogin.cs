/*
 * Plays a video on a TextureView through MediaPlayer and loops it by hand. SetData supplies the
 * view, the progress bar, the source Uri and the video size. The TextureView surface callbacks
 * create the player or bind it to new surfaces. Once prepared, the player hides the progress bar,
 * registers itself for size and completion callbacks, and starts. Each completion seeks to 0 and
 * restarts, the first completion raises FirstLoopHideIcon, and StopVideo sets isStopped, which
 * ends the loop at the next completion.
 */
using System;
using Android.Graphics;
using Android.Media;
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Runtime;

namespace Mivalor.Droid.ViewControllers.OnBoarding.Login
{
    public class VideoPlayerControllerLogin : Java.Lang.Object, IVideoPlayerControllerLogin, MediaPlayer.IOnPreparedListener, MediaPlayer.IOnVideoSizeChangedListener, TextureView.ISurfaceTextureListener, MediaPlayer.IOnCompletionListener
		{
			#region Variables

			private ProgressBar progressBar;
			private MediaPlayer mediaPlayer;
			private TextureView videoView;
			private Android.Net.Uri uri;
			private int videoHeight, videoWidth;
			protected EventHandler firstLoopHideIcon;
			/// <summary>
			/// Stays false until the first completion, so FirstLoopHideIcon is raised at most once
			/// per instance.
			/// </summary>
			bool firstTime;
			public bool isStopped;
			private SurfaceTexture boundTexture;

			#endregion

			public void SetData(ProgressBar progressBar, TextureView videoView, Android.Net.Uri uri, int videoWidth, int videoHeight)
			{
				this.progressBar = progressBar;
				this.videoView = videoView;
				this.uri = uri;
				this.videoWidth = videoWidth;
				this.videoHeight = videoHeight;
			}

			public void Play()
			{
			if(mediaPlayer != null)
				mediaPlayer.Start ();
			}

			public void Pause()
			{
			if(mediaPlayer != null)
            mediaPlayer.Pause ();
			}

			public void StopVideo()
			{
			if(mediaPlayer != null)
			{
                mediaPlayer.Stop ();
				mediaPlayer.SetSurface (null);
			}
			isStopped = true;
            }

			public void OnCompletion(MediaPlayer mp)
			{
				OnCompletionAbstract (mp);
			}

			protected virtual void OnCompletionAbstract(MediaPlayer mp)
			{
				if(firstTime != true)
				{
				firstTime = true;
			firstLoopHideIcon?.Invoke (this, EventArgs.Empty);
				}
            // The video restarts after every completion; when isStopped is set, it is stopped
            // right after restarting and the completion listener is cleared, so no further loop
            // occurs.
            mediaPlayer.SeekTo (0);
            mediaPlayer.Start ();
				if(isStopped)
				{
                    StopVideo();
                    mediaPlayer.SetOnCompletionListener (null);
				}
            }

			public void OnPrepared(MediaPlayer mp)
			{
				OnPreparedAbstract (mp);
			}

			protected virtual void OnPreparedAbstract(MediaPlayer mp)
			{
				this.mediaPlayer = mp;
				mediaPlayer.SetOnVideoSizeChangedListener (this);
				mediaPlayer.SetOnCompletionListener (this);
				// progressBar is null if SetData was never called or was given null.
				if(progressBar != null)
				progressBar.Visibility = ViewStates.Gone;
				mediaPlayer.Start ();
			}

			public void OnVideoSizeChanged(MediaPlayer mp, int width, int height)
			{
				MediaController mediaController = new MediaController (DroidApplication.currentActivity);
				mediaController.SetAnchorView (videoView);
				videoView.RequestFocus ();
			}

			public void OnSurfaceTextureAvailable(SurfaceTexture surface, int width, int height)
			{
				if(mediaPlayer != null)
				{
				mediaPlayer.SetSurface (new Surface (surface));
				mediaPlayer.Start ();
				}
				else
				{
					// MediaPlayer.Create returns a player that is already prepared, so no prepared
					// callback follows; OnPrepared is called directly to attach the listeners and
					// start playback.
					mediaPlayer = MediaPlayer.Create(DroidApplication.currentActivity,uri);
					mediaPlayer.SetOnPreparedListener (this);
					mediaPlayer.SetSurface (new Surface (surface));
					OnPrepared (mediaPlayer);
				}
			}

			public bool OnSurfaceTextureDestroyed(SurfaceTexture surface)
			{
				// Returning true lets the TextureView release the SurfaceTexture itself.
				return true;
            }

			public void OnSurfaceTextureSizeChanged(SurfaceTexture surface, int width, int height)
			{
			if(mediaPlayer != null)
            mediaPlayer.SetSurface (new Surface (surface));
			}

			public void OnSurfaceTextureUpdated(SurfaceTexture surface)
			{					
				if(mediaPlayer != null)
				{
					// This callback fires on every frame; comparing against boundTexture creates a
					// new Surface only when the texture changes.
					if(surface != boundTexture)
					{
						boundTexture = surface;
						mediaPlayer.SetSurface(new Surface(surface));
					}
				}
				else
				{
					// Unlike OnSurfaceTextureAvailable, this path does not call OnPrepared, so the
					// player is created and bound but not started here.
					mediaPlayer = MediaPlayer.Create(DroidApplication.currentActivity, uri); 
				mediaPlayer.SetOnPreparedListener(this);
				mediaPlayer.SetSurface(new Surface(surface));
				}
            }

			/// <summary>
			/// An explicit interface event backed by the protected field, so subclasses can raise
			/// it from an overridden OnCompletionAbstract.
			/// </summary>
			event EventHandler IVideoPlayerControllerLogin.FirstLoopHideIcon
			{
				add
				{
				firstLoopHideIcon += value;
				}
				remove
				{
				firstLoopHideIcon -= value;
				}
			}

			private void AdjustAspectRatio()
			{
				int viewWidth = videoView.Width;
				int viewHeight = videoView.Height;
				// Worked example: a 1920x1080 video gives aspectRatio 0.5625. In a 1080x1920 view
				// the fitted height is 607, which is less than 1920, so the width stays 1080, the
				// height becomes 607, the offsets are (0, 656) and the scale is (1, about 0.316).
				double aspectRatio = (double)videoHeight / (double)videoWidth;

				int newWidth, newHeight;
				if (viewHeight > (int)(viewWidth * aspectRatio))
				{
					// limited by narrow width; restrict height
					newWidth = viewWidth;
					newHeight = (int)(viewWidth * aspectRatio);
				}
				else
				{
					// limited by short height; restrict width
					newWidth = (int)(viewHeight / aspectRatio);
					newHeight = viewHeight;
				}
				int xoff = (viewWidth - newWidth) / 2;
				int yoff = (viewHeight - newHeight) / 2;

				var txform = new Matrix();
				videoView.GetTransform(txform);
				txform.SetScale((float)newWidth / viewWidth, (float)newHeight / viewHeight);
				txform.PostTranslate(xoff, yoff);
				this.videoView.SetTransform(txform);
			}
		}
}
