/*
 * Declares how the app shows alerts: a message with optional title, button labels, OK and cancel
 * callbacks and duration, a timed form, a form with a cancel button, and a way to dismiss the
 * current alert.
 */
using System;

namespace Bellalix.Utils.AppMessage
{
    public enum AppMessageStyle{
        Ok,
        OkCancel,
        OkCancelTextInput,
        Temporary
    }
    public interface IUserDialogs
    {
        void Alert(string message, string title = null, string okstring = null, string cancelString = null, Action okAction = null, Action cancelAction = null, double? duration = null);
        void Alert(double duration, string message, string title = null);
        void AlertWithCancel(string message, string title, string okstring = null, string cancelString = null, Action okAction = null, Action cancelAction = null);
        void DismissAlert();
    }
}
