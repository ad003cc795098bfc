/*
 * Shows a soccer match's events as a two-sided timeline in a RecyclerView, with home events on the
 * left, other events on the right and the minute in the middle. OnCreateViewHolder inflates the
 * row and hands its views to a holder. OnBindViewHolder resets that holder, applies fonts, then
 * fills one side from the event at that position. The event list is read from the current match on
 * each call, and SetMatch does not notify, so the caller must notify the adapter after it for the
 * rows to change.
 */
using Android.Support.V7.Widget;
using Bellalix.Models.Views.FeedEvent;
using Bellalix.Models.Views.LiveFeed;
using Android.Views;
using Android.Widget;
using Mivalor.Droid.Factory;
using Android.Graphics;
using Mivalor.Factory;
using Bellalix.Models;
using Bellalix.Models.Views;
using Mivalor.Droid.Views.LiveEvent.ViewHolders;

namespace Mivalor.Droid.Adapters.LiveEvent
{
    public class LiveSoccerEventAdapter : RecyclerView.Adapter
    {
        Match match;
        PostBase postBase;

        public LiveSoccerEventAdapter(Match match, PostBase postBase)
        {
            this.match = match;
            this.postBase = postBase;
        }

        public void SetMatch(Match match)
        {
            this.match = match;
        }

        public override int ItemCount
        {
            get { return match.Events.Count; }
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var token = holder as LiveSoccerViewHolder;

            // Holders are reused across rows, so icons are cleared and every part is made visible
            // before this row hides what it does not need; an event whose image name matches
            // nothing therefore shows no icon.
            token.leftImageView.SetImageDrawable(null);
            token.rightImageView.SetImageDrawable(null);
            token.leftImageView.Visibility = ViewStates.Visible;
            token.rightImageView.Visibility = ViewStates.Visible;
            token.leftText.Visibility = ViewStates.Visible;
            token.rightText.Visibility = ViewStates.Visible;

            SetTypoItem(token);

            var matchEvent = match.Events[position];

            // Lineup rows show text on both sides and no icons; the home lineup goes in the right
            // text and the away lineup in the left.
            if (matchEvent.IsLineUp)
            {
                token.rightImageView.Visibility = ViewStates.Gone;
                token.leftImageView.Visibility = ViewStates.Gone;
                token.rightText.Text = matchEvent.HomeLineup;
                token.leftText.Text = matchEvent.AwayLineup;
            }
            else if (matchEvent.Team == TeamType.Home)
            {
                // Home events use only the left side, with the right text and icon hidden.
                token.rightText.Visibility = ViewStates.Gone;
                token.rightImageView.Visibility = ViewStates.Gone;
                token.leftText.Text = matchEvent.Explanation;

                SetImageIcon(token.leftImageView, matchEvent);
            }
            else
            {
                // Any event not marked Home uses only the right side.
                token.leftText.Visibility = ViewStates.Gone;
                token.leftImageView.Visibility = ViewStates.Gone;
                token.rightText.Text = matchEvent.Explanation;

                SetImageIcon(token.rightImageView, matchEvent);
            }

            token.minutText.Text = matchEvent.Minute.ToString();
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var context = parent.Context;
            var view = LayoutInflater.From(context).Inflate(Resource.Layout.LiveSoccerEventItem, parent, false);
            var leftImageView = view.FindViewById<ImageView>(Resource.Id.leftImage);
            var leftText = view.FindViewById<TextView>(Resource.Id.leftText);
            var minutText = view.FindViewById<TextView>(Resource.Id.minutText);
            var rightImageView = view.FindViewById<ImageView>(Resource.Id.rightImage);
            var rightText = view.FindViewById<TextView>(Resource.Id.rightText);

            var viewHolder = new LiveSoccerViewHolder(context, view,
                                                           leftImageView,
                                                           rightImageView,
                                                           leftText,
                                                           rightText,
                                                           minutText);
            return viewHolder;
        }

        /// <summary>
        /// Returning the position as the view type gives each row its own type, so RecyclerView
        /// reuses a holder only for the same position.
        /// </summary>
        public override int GetItemViewType(int position)
        {
            return position;
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        void SetTypoItem(LiveSoccerViewHolder viewHolder)
        {
            Android.Graphics.TypefaceStyle style = Android.Graphics.TypefaceStyle.Normal;

            viewHolder.leftText.SetTypeface(Fonts.Get(FontType.RobotoRegular), style);
            viewHolder.rightText.SetTypeface(Fonts.Get(FontType.RobotoRegular), style);

            viewHolder.minutText.SetTypeface(Fonts.Get(FontType.RobotoMedium), style);
        }

        /// <summary>
        /// Maps the event's image name to a drawable by exact, case-sensitive match; any other
        /// name, null included, leaves the view as the bind step cleared it.
        /// </summary>
        void SetImageIcon(ImageView imageView, MatchEvent matchEvent)
        {
            if (matchEvent.Image == "icGoal")
                imageView.SetImageResource(Resource.Drawable.ic_goal);
            else if (matchEvent.Image == "icRedCard")
                imageView.SetImageResource(Resource.Drawable.ic_red_card);
            else if (matchEvent.Image == "icSecondYellowCard")
                imageView.SetImageResource(Resource.Drawable.ic_second_yellow_card);
            else if (matchEvent.Image == "icYellowCard")
                imageView.SetImageResource(Resource.Drawable.ic_yellow_card);
            else if (matchEvent.Image == "icChangePlayer")
                imageView.SetImageResource(Resource.Drawable.ic_change_player);
            else if (matchEvent.Image == "icPenalty")
                imageView.SetImageResource(Resource.Drawable.ic_penalti);

        }
    }
}
