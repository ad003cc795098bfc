/*
 * Backs the phone-prefix spinner. Both the closed view and each drop-down row are built by
 * GetCustomView from one layout, with the regular font and the grey color from the color service.
 * GetPosition looks up a prefix by substring match against the rows.
 */
using Android.Content;
using Android.Widget;
using System;
using Java.Lang;
using Android.Views;
using Mivalor.Droid.Factory;
using Mivalor.Factory;
using XLabs.Ioc;
using Bellalix.Utils.Tools;
using Android.Graphics;

namespace Mivalor.Droid.Views.Adapters.OnBoarding.EnterPhoneNumber
{
    public class PrefixAdapter : ArrayAdapter
    {
        Context context;
        string[] prefixes;
        readonly IColorsServices<Android.Graphics.Color> colorService;

        /// <summary>
        /// The color service is resolved once here and reused for every row.
        /// </summary>
        public PrefixAdapter(Context context, int textViewResourceId, string[] prefixes) : base(context, textViewResourceId, prefixes)
        {
            this.context = context;
            this.prefixes = prefixes;

            colorService = Resolver.Resolve<IColorsServices<Android.Graphics.Color>>();
        }

        /// <summary>
        /// convertView is not reused; every call inflates a new row and sets its text to
        /// prefixes[position].
        /// </summary>
        public View GetCustomView(int position, View convertView, ViewGroup parent)
        {
            View view = LayoutInflater.From(this.context).Inflate(Resource.Layout.prefix_spinner_item, parent, false);

            var textView = (TextView)view.FindViewById(Resource.Id.prefix_text_view_id);
            textView.Text = prefixes[position];

            var mainTextColor = colorService.GetColor("Grey4");
            // 0 is TypefaceStyle.Normal.
            TypefaceStyle titleStyle = 0;

            textView.SetTypeface(Fonts.Get(FontType.Regular), titleStyle);
            textView.SetTextColor(mainTextColor);

            return view;
        }

        public override View GetDropDownView(int position, View convertView, ViewGroup parent)
        {
            return GetCustomView(position, convertView, parent);
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            return GetCustomView(position, convertView, parent);
        }

        /// <summary>
        /// Returns the index of the first row whose text contains the item, or -1 when no row does.
        /// </summary>
        public override int GetPosition(Java.Lang.Object item)
        {
            string prefix = (string)item;
            return System.Array.FindIndex(prefixes, row => row.Contains(prefix));
        }
    }
}
