/*
 * Holds the title row of a discovery list. The title text view is found once, when the holder is
 * created. On each call, SetTitle applies the bold font and sets the text.
 */
using Android.Content;
using Android.Views;
using Android.Widget;
using Android.Support.V7.Widget;
using Mivalor.Factory;
using Mivalor.Droid.Factory;
using Android.Graphics;
using Bellalix.Models.Channels;

namespace Mivalor.Droid.Views.Discovery.ViewHolders
{
    public class DiscoveryMusicTitleViewHolder : RecyclerView.ViewHolder
    {
        private View view;
        private Context context;

        private TextView musicTitle;

        public DiscoveryMusicTitleViewHolder(Context context, View view) : base(view)
        {
            this.view = view;
            this.context = context;

            musicTitle = view.FindViewById<TextView>(Resource.Id.title);
        }

        public void SetTitle(string title)
        {
            var typeFaceStyle = TypefaceStyle.Normal;

            this.musicTitle.SetTypeface(Fonts.Get(FontType.MontserratBold), typeFaceStyle);
            this.musicTitle.Text = title;
        }
    }
}
