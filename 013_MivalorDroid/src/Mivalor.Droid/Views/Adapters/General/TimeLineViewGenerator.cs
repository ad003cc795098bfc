/*
 * Builds the row view for a timeline post. The type from CheckItemType.CheckType selects an
 * Android layout resource, which is then inflated against the parent. Image posts with text choose
 * among three layouts by the shape of their first image, while each other listed type maps to
 * exactly one layout.
 */
using Mivalor.Droid.Views.Helper;
using Bellalix.Models.Channels;
using Bellalix.Models.Views;
using Android.Content;
using Android.Views;

namespace Mivalor.Droid.Views.Adapters.General
{
	public class TimeLineViewGenerator : ITimeLineViewGenerator
	{
		#region ITimeLineViewGenerator implementation
		public View GenerateView(PostBase post, ViewGroup parent)
		{
			var id = this.GetLayoutId(post);
		    // With attachToRoot false, the parent's layout parameters are applied but the view is
		    // not added to the parent, which leaves adding it to the caller.
		    return LayoutInflater.From(parent.Context).Inflate(id, parent, false);
		}

	    private int GetLayoutId(PostBase post)
	    {
            switch (CheckItemType.CheckType((PostBase)post))
	        {
	            case TypePostTimeLine.ImagePost:
	                {
	                    // Only Images[0] is checked, so an ImagePost needs at least one image. For
	                    // example, a Vertical first image gives TimeLineItemImageVerticalWithText,
	                    // and any shape other than Rectangule or Vertical falls to the square
	                    // layout.
	                    if (((ImagePost) post).Images[0].Shape == ImageShape.Rectangule)
	                        return Resource.Layout.TimeLineItemImageRectangleWithText;
	                    else if (((ImagePost) post).Images[0].Shape == ImageShape.Vertical)
	                        return Resource.Layout.TimeLineItemImageVerticalWithText;
	                    else
	                        return Resource.Layout.TimeLineItemImageSquareWithText;
	                }
	            // The shaped image types carry their shape in the type itself, so they map
	            // straight to the layouts without text.
	            case TypePostTimeLine.ImageSquarePost: return Resource.Layout.TimeLineItemImageSquareWithoutText;
	            case TypePostTimeLine.ImageVerticalPost: return Resource.Layout.TimeLineItemImageVerticalWithoutText;
	            case TypePostTimeLine.ImageRectanglePost: return Resource.Layout.TimeLineItemImageRectangleWithoutText;
	            case TypePostTimeLine.TextPost:
	                return Resource.Layout.TimeLineItemText;
	            // Video and YouTube posts share one layout.
	            case TypePostTimeLine.VideoPost:
				case TypePostTimeLine.YouTubePost:
	                return Resource.Layout.TimeLineItemVideo;
	            case TypePostTimeLine.RssFeedPost:
	                return Resource.Layout.TimeLineItemRss;
	            case TypePostTimeLine.MultinetworkPosts:
	                return Resource.Layout.TimeLineItemMultinetworkRecyclerView;
					case TypePostTimeLine.TopPosts:
						return Resource.Layout.TimeLineItemTopPostRecyclerView;
	            case TypePostTimeLine.PodcastPost:
	                return Resource.Layout.TimeLineItemPodcast;
	            case TypePostTimeLine.PlaylistPost:
	                return Resource.Layout.TimeLineItemPlaylist;
				case TypePostTimeLine.LiveMusicPost:
					return Resource.Layout.TimeLineItemRadio;
	            // Any type not listed returns 0, and GenerateView passes that value to Inflate
	            // unchanged.
	            default: return 0;

	        }
	    }


		#endregion
	}
}
