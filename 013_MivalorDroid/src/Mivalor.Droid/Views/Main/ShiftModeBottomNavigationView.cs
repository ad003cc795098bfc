/*
 * Turns a BottomNavigationView's shifting behaviour on or off by reaching into the support
 * library's internal menu view. It writes the private mShiftingMode field through Java reflection,
 * then sets each item view's own shifting mode and refreshes the menu. Any exception is caught and
 * ignored, so if the internals differ the call stops quietly, keeping whatever it had already
 * changed.
 */
using Android.Support.Design.Internal;
using Android.Support.Design.Widget;
using Android.Views;

namespace Mivalor.Droid.Views.Main
{
    public static class ShiftModeBottomNavigationView
    {
        public static void SetShiftMode(this BottomNavigationView bottomNavigationView, bool enableShiftMode, bool enableItemShiftMode)
        {
            try
            {
                // Assumes the menu view is the first child; if it is not, the call returns having
                // changed nothing.
                var menuView = bottomNavigationView.GetChildAt(0) as BottomNavigationMenuView;
                if (menuView == null)
                    return;

                var shiftField = menuView.Class.GetDeclaredField("mShiftingMode");
                // The field is made accessible only around the write and then closed again.
                // Dispose releases the managed wrapper of the Java field object.
                shiftField.Accessible = true;
                shiftField.SetBoolean(menuView, enableShiftMode);
                shiftField.Accessible = false;
                shiftField.Dispose();

                var i = 0;
                while (menuView.ChildCount > i)
                {
                    var tem = menuView.GetChildAt(i) as BottomNavigationItemView;
                    if (tem != null)
                    {
                        tem.SetShiftingMode(enableItemShiftMode);
                        // Re-applies each item's current checked state after its shifting mode
                        // changes.
                        tem.SetChecked(tem.ItemData.IsChecked);
                    }
                    i++;
                }

                // Refreshes the menu view so the new modes take effect in its layout.
                menuView.UpdateMenuView();
            }
            catch (System.Exception)
            {
            }
        }
    }
}
