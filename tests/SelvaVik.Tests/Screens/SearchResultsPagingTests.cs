/*
 * Checks paging in SearchResultsRecyclerViewAdapter: a spinner row sits after the channel rows, at
 * most one is present, and it is removed before more channels are appended. With two channels, two
 * spinner calls give three rows, so the second call adds nothing. After appending three more
 * channels the list holds five channel rows and one spinner row of a different view type.
 */
using System.Collections.Generic;
using System.Linq;
using Bellalix.Models.Channels;
using Mivalor.Droid.Adapters.Search;
using Xunit;

namespace SelvaVik.Tests.Screens
{
    public class SearchResultsPagingTests
    {
        [Fact]
        public void LoadingMoreResultsAppendsThemBeforeASingleSpinnerRowAtTheEnd()
        {
            // Only the channel list is needed to count rows and view types, so the other
            // constructor arguments are null.
            var adapter = new SearchResultsRecyclerViewAdapter(null, Channels(1, 2), null, ChannelType.Unknown, null);
            adapter.AddSpinnerAtEnd();
            adapter.AddSpinnerAtEnd();
            Assert.Equal(3, adapter.ItemCount);

            adapter.RemoveSpinnerAtEnd();
            adapter.AddChannels(Channels(3, 4, 5).ToList());
            adapter.AddSpinnerAtEnd();

            // Five channels plus the single spinner row make six items.
            Assert.Equal(6, adapter.ItemCount);
            var channelRow = adapter.GetItemViewType(0);
            Assert.All(Enumerable.Range(0, 5), position => Assert.Equal(channelRow, adapter.GetItemViewType(position)));
            // The last position must report a different view type from the channel rows, which is
            // how the spinner is told apart.
            Assert.NotEqual(channelRow, adapter.GetItemViewType(5));
        }

        static IList<Channel> Channels(params int[] ids)
        {
            // Ids are turned into distinct channels named after their id.
            return ids.Select(id => new Channel { Id = id.ToString(), Name = "channel " + id }).ToList();
        }
    }
}
