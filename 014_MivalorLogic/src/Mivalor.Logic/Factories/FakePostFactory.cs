/*
 * Pads a post collection to at least two items by appending placeholder image posts, each with one
 * empty-URL image, the current UTC time and no social network type.
 */
using Bellalix.Models.Channels;
using Bellalix.Models.Views;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Mivalor.Logic.Factories
{
    public class FakePostFactory: IFakePostFactory
    {
        /// <summary>
        /// Items are added through an IList cast, so the caller's collection must be list-backed.
        /// For example, one post gains one placeholder and an empty collection gains two.
        /// </summary>
        public void Create(IEnumerable<PostBase> posts)
        {
            if (posts.Count() < 2)
            {
                var fake = 2 - posts.Count();
                for (int i = 0; i < fake; i++)
                {
                    ((IList<PostBase>)posts).Add(CreateFakePost());
                }
            }
        }

        private PostBase CreateFakePost()
        {
            var postBase = new ImagePost
                               {
                                   Images = new List<ImageData> { new ImageData { Url = string.Empty } },
                                   Time = DateTime.UtcNow,
                                   SocialNetworkType = SocialNetworkType.None
                               };
            return postBase;
        }
    }
}
