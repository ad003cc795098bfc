/*
 * Post types that contain child posts, except NotificationPost, which holds notifications instead.
 * MultiNetworkPost also records which social networks appear among its children.
 */
using System.Collections.Generic;
using System.Linq;

namespace Bellalix.Models.Views
{
    public abstract class MultiNetworkPostBase : PostBase
    {
        protected MultiNetworkPostBase()
        {
            Posts = new List<PostBase>();
        }

        public IList<PostBase> Posts { get; set; }

        public int CurrentPostPosition { get; set; }

        public int SelectedItemIndex { get; set; }
    }

    public class NotificationPost : PostBase
    {
        public IList<Notification> Notifications  { get; set; }
    }

    public class TopPost : MultiNetworkPostBase
    {
    }

    public class MultiNetworkPost : MultiNetworkPostBase
    {
        public MultiNetworkPost()
        {
            SocialNetworkTypes = new List<SocialNetworkType>();
        }

        public IEnumerable<SocialNetworkType> SocialNetworkTypes { get; set; }

        public void UpdateSocialNetworks()
        {
            // Builds a deferred LINQ query that is evaluated on each enumeration over the list
            // held in Posts now. Networks come out in first-seen order; for example, Facebook,
            // Twitter, Facebook gives Facebook, Twitter. The call throws at once if Posts is null.
            SocialNetworkTypes = Posts
                .GroupBy(p => p.SocialNetworkType)
                .Select(grp => grp.First().SocialNetworkType);
        }
    }
}
