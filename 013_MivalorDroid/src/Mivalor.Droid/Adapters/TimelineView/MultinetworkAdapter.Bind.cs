/*
 * Binds one post from the multinetwork post's list into a recycled item view. The post's type
 * picks the branch: audio, image with at least one image, video, or a text-only fallback. Each
 * branch loads the matching picture and texts, then sets view states through SetViewsSatates.
 */
using Android.Support.V7.Widget;
using Bellalix.Models;
using Bellalix.Models.Views;
using Bellalix.Utils.Tools;
using Mivalor.Droid.ViewModels.TimelineView;

namespace Mivalor.Droid.Adapters.TimelineView
{
    public partial class MultinetworkAdapter
    {
        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var viewHolder = (MultinetworkItemViewHolder)holder;
            var post = multinetworkPost.Posts[position];
            var hasText = !string.IsNullOrWhiteSpace(post.TextData);

            if (post is AudioPost audioPost)
            {
                viewHolder.LoadMusicImageUrl(audioPost.ImageData, ResolutionMusicType.Cell);
                viewHolder.AudioTitle.Text = audioPost.Title;
                viewHolder.AudioArtist.Text = audioPost.TextData;
                SetViewsSatates(holder, true, false, false, false, true);
            }
            else if (post is ImagePost imagePost && imagePost.Images.Count > 0)
            {
                viewHolder.LoadImageUrl(imagePost.Images[0].Url, ResolutionType.ImageRectangle);
                viewHolder.Text.Text = post.TextData;
                SetViewsSatates(holder, true, false, hasText, false);
            }
            else if (post is VideoPostBase videoPost)
            {
                viewHolder.LoadImageUrl(videoPost.ImageData?.Url, ResolutionType.VideoPost);
                viewHolder.Text.Text = post.TextData;
                SetViewsSatates(holder, true, false, hasText, true);
            }
            else
            {
                // Any post matching none of the branches above shows its text in Label alone.
                viewHolder.Label.Text = post.TextData;
                SetViewsSatates(holder, false, true, false, false);
            }
        }
    }
}
