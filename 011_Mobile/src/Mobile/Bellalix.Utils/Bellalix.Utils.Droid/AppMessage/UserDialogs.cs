/*
 * Shows Android alert dialogs on the activity given to SetActivity, with localized default button
 * labels, and lets only one alert be pending at a time. The alert field is the gate: Alert returns
 * at once while it is non-null. It is cleared when a button is pressed, when the dialog is
 * cancelled through OnCancel, when a timed alert expires, or when DismissAlert runs. SetActivity
 * and SetStyle must be called before the first Alert, since the builder is made from both.
 */
using System;
using Android.Content;
using Bellalix.Utils.Tools;
using Bellalix.Utils.AppMessage;
using Android.Support.V7.App;
using System.Timers;

namespace Bellalix.Utils.Droid.AppMessage
{
    /// <summary>
    /// Derives from Java.Lang.Object so it can be handed to Android as the cancel listener of each
    /// dialog.
    /// </summary>
    public class UserDialogs : Java.Lang.Object, IUserDialogs, IDialogInterfaceOnCancelListener
    {
        AppCompatActivity currentActivity;
		private readonly ILocalize localize;
        AlertDialog.Builder alert;
        AlertDialog show;
        int style;

        public UserDialogs(ILocalize localize)
        {
			this.localize = localize;
        }

        public void SetActivity(AppCompatActivity currentView)
        {
            currentActivity = currentView;
        }
        public void SetStyle(int style)
        {
            this.style = style;
        }

		public void Alert(string message, string title = null, string okString = null, string cancelString = null, Action okAction = null, Action cancelAction = null, double? duration = null)
        {
			// A second call while an alert is still pending is dropped, not queued.
			if (alert != null)
                return;
            
			alert = new AlertDialog.Builder(currentActivity, style);
            alert.SetCancelable(true);
            alert.SetOnCancelListener(this);

			if (string.IsNullOrWhiteSpace(okString))
                okString = localize.GetString("ButtonOk");

            alert.SetMessage(message);
            if (!string.IsNullOrWhiteSpace(title))
                alert.SetTitle(title);
            currentActivity.RunOnUiThread(()=>
			{
				if (duration != null)
				{
					// The timer fires once, duration milliseconds after the dialog is shown: 3000
					// closes it after three seconds. A timed alert gets only the positive button.
					var counterTimer = new System.Timers.Timer((double)duration);
	                counterTimer.AutoReset = false;
					counterTimer.Elapsed += (object sender, ElapsedEventArgs e) =>
	                {
						// Elapsed runs on a thread-pool thread, so the dismissal is posted back to
						// the UI thread.
						currentActivity.RunOnUiThread(()=>{
							show.Dismiss();
							alert = null;	
		                    });
	                };
	                
					alert.SetPositiveButton(okString, (sender, e) => AlertDimissed(okAction));
					show = alert.Show();
					counterTimer.Start();
				}
				else {
					alert.SetPositiveButton(okString, (sender, e) => AlertDimissed(okAction));
					if (!string.IsNullOrWhiteSpace(cancelString))
						alert.SetNegativeButton(cancelString, (sender, e) => AlertDimissed(cancelAction));
					currentActivity.RunOnUiThread(()=>{
	                    show = alert.Show();	
	                });
				}	
			});
            
        }
        public void Alert(double duration, string message, string title = null)
        {
            this.Alert(message, title, null, null, null, null, duration);
        }

		public void AlertWithCancel(string message, string title, string okString = null, string cancelString = null, Action okAction = null, Action cancelAction = null)
        {
            // Filling in a cancel label makes Alert add the negative button, which it does only
            // for a non-empty label.
            if(string.IsNullOrWhiteSpace(cancelString))
				cancelString = localize.GetString("ButtonCancel");
            this.Alert(message, title, okString, cancelString, okAction, cancelAction);
        }

        public void DismissAlert()
        {
            if (show != null)
                currentActivity.RunOnUiThread(() => show.Dismiss());
            this.AlertDimissed(null);
        }

        private void AlertDimissed(Action action)
        {
            alert = null;
            if (action != null)
                action();
        }

        public void OnCancel(IDialogInterface dialog)
        {
            alert = null;
        }
    }
}
