/*
 * Contract for liking, unliking, sharing and retweeting posts, including likes on a post inside a
 * GroupStoryPost and sharing to Facebook or Twitter. It receives data through Load(DataStorage)
 * and exposes one argument-less event.
 */
using Bellalix.Models.Channels;
using Bellalix.Models.Views;
using System;

namespace Mivalor.Logic.DataLogic.ChannelContentLogic
{
    public interface ISocialInteractionManager
    {
        event EventHandler OnCustomizeYourChannel;

        void Load(DataStorage dataStorage);

        void Like(PostBase post);

        void Like(GroupStoryPost groupStory, PostBase postBase);

        void Unlike(GroupStoryPost groupStory, PostBase postBase);

        void Share(PostBase post, string text = "");

        void ShareOnFacebook(PostBase postBase);

        void Retweet(PostBase postBase);

        void ShareOnTwitter(PostBase postBase, string text = "");
    }
}
