/*
 * Adapts a string array to a dropdown list in the search text layout, and raises OnScrollList each
 * time GetView is handed a recycled row view.
 */
using System;
using Android.Content;
using Android.Views;
using Android.Widget;

namespace Mivalor.Droid.Adapters.Search
{
    public class AutoCompleteAdapter : ArrayAdapter<string>
    {
        public EventHandler OnScrollList;

        public AutoCompleteAdapter(Context context, int textViewResourceId, string[] items) : base(context, Resource.Layout.SearchTextView, textViewResourceId, items)
        {
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            // A non-null convertView means an existing row is being reused, so the event does not
            // fire while the first rows are created.
            if (convertView != null)
            {
                OnScrollList?.Invoke(this, EventArgs.Empty);
            }
            return base.GetView(position, convertView, parent);
        }
    }
}
