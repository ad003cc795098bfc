/*
 * Keeps one shared id-to-channel dictionary plus ordered lists, a profile and a current channel
 * that refer into it. The constructor rebuilds each list from a RawDataStorage of ids by looking
 * every id up in the dictionary, dropping ids that are null or not present. Setters and mutators
 * register each non-null channel with an id into the dictionary, overwriting any entry under the
 * same id. As a result, the dictionary holds the latest instance seen for every id.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace Bellalix.Models.Channels
{
    public class DataStorage
    {
        /// <summary>
        /// Explicitly set profile; while it is null, the Profile getter falls back to the first of
        /// myChannels flagged IsProfileChannel.
        /// </summary>
        private Channel profile;

        private List<Channel> myChannels;

        private IList<Channel> magazines;

        private IList<Channel> topChannels;

        private IList<Channel> stories;

        /// <summary>
        /// Only the id is stored, so CurrentChannel returns whatever the dictionary holds for it
        /// now, including a later replacement registered under that id.
        /// </summary>
        private string currentChannelId;

        public DataStorage() : this(new RawDataStorage(), new ConcurrentDictionary<string, Channel>())
        {
        }

        public DataStorage(RawDataStorage raw, IDictionary<string, Channel> channels)
        {
            // Must be assigned before the Find calls below, which read from it.
            Channels = channels;
            myChannels = Find(raw.MyChannels);
            magazines = Find(raw.Magazines);
            topChannels = Find(raw.TopChannels);
            stories = Find(raw.Stories);
            // A null profile id becomes a one-element array holding null; Find skips it, so
            // profile stays null.
            profile = Find(new[] { raw.Profile }).FirstOrDefault();
            currentChannelId = raw.CurrentChannel;
            FoundChannels = new List<Channel>();
        }

        public IDictionary<string, Channel> Channels { get; set; }

        public Channel Profile
        {
            get
            {
                return profile ?? myChannels?.FirstOrDefault(c => c.IsProfileChannel);
            }
            set
            {
                profile = value;
                Register(new[] { value });
            }
        }

        public IEnumerable<Channel> MyChannels
        {
            get
            {
                return myChannels;
            }
            set
            {
                // Copied into a new List so that AddToMyChannels, RemoveFromMyChannels and
                // ChangeOrder can change it in place. A null value leaves myChannels null, and
                // those three methods need it non-null.
                myChannels = value?.ToList();
                Register(myChannels);
            }
        }

        public IList<Channel> Magazines
        {
            get
            {
                return magazines;
            }
            set
            {
                // Kept by reference without copying, unlike MyChannels.
                magazines = value;
                Register(value);
            }
        }

        public IList<Channel> TopChannels
        {
            get
            {
                return topChannels;
            }
            set
            {
                topChannels = value;
                Register(value);
            }
        }

        public IList<Channel> Stories
        {
            get
            {
                return stories;
            }
            set
            {
                stories = value;
                Register(value);
            }
        }

        public IEnumerable<Channel> FoundChannels { get; set; }

        public Channel CurrentChannel()
        {
            Channel channel = null;
            if (currentChannelId != null)
            {
                Channels.TryGetValue(currentChannelId, out channel);
            }

            return channel;
        }

        public void SetCurrentChannel(Channel channel)
        {
            Register(new[] { channel });
            currentChannelId = channel?.Id;
        }

        public void AddToMyChannels(Channel channel)
        {
            Register(new[] { channel });
            // A channel whose id is already listed is not inserted again, though it is still
            // registered in the dictionary above.
            if (!myChannels.Any(c => c.Id == channel.Id))
            {
                // Channels flagged IsMyChannel go right after the last flagged one; others go at
                // the end. Example: flags [true, true, false] and a flagged channel: FindLastIndex
                // is 1, so it lands at index 2, ahead of the unflagged one. With no flagged
                // channel, FindLastIndex is -1 and it goes to index 0.
                myChannels.Insert(channel.IsMyChannel ? myChannels.FindLastIndex(c => c.IsMyChannel) + 1 : myChannels.Count, channel);
            }
        }

        public void RemoveFromMyChannels(Channel channel)
        {
            myChannels.RemoveAll(c => c.Id == channel.Id);
        }

        /// <summary>
        /// newIndex counts positions after the removal, so it must be between 0 and Count - 1.
        /// Example: [A, B, C] with ChangeOrder(0, 2) removes A to give [B, C], then inserts at 2 to
        /// give [B, C, A].
        /// </summary>
        public void ChangeOrder(int oldIndex, int newIndex)
        {
            var channel = myChannels[oldIndex];
            myChannels.RemoveAt(oldIndex);
            myChannels.Insert(newIndex, channel);
        }

        private List<Channel> Find(IEnumerable<string> ids)
        {
            var found = new List<Channel>();
            foreach (var id in ids ?? Enumerable.Empty<string>())
            {
                if (id != null && Channels.TryGetValue(id, out var channel))
                {
                    found.Add(channel);
                }
            }

            return found;
        }

        private void Register(IEnumerable<Channel> channels)
        {
            if (channels == null)
            {
                return;
            }

            // Null channels and channels without an id are skipped; a later channel with the same
            // id overwrites the earlier entry.
            foreach (var channel in channels.Where(c => c?.Id != null))
            {
                Channels[channel.Id] = channel;
            }
        }
    }
}
