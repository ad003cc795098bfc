/*
 * Maps between the server's ChannelData and the Story model. This keeps stories in the same server
 * shape as channels, tagged with MicroformatType.Story.
 */
using Bellalix.Models.Channels;
using Bellalix.Models.Server.Channels;

namespace Bellalix.Utils.Factories
{
    public class StoryFactory : IStoryFactory
    {
        /// <summary>
        /// MainChannelId and MainChannelImage come through a null-conditional on User, so both are
        /// null when the server sends no user. MicroformatType is always Story.
        /// </summary>
        public Story Create(ChannelData channelData)
        {
            var story = new Story
            {
                Id = channelData.Id.ToString(),
                Name = channelData.Name,
                Description = channelData.Description,
                ImageUrl = channelData.ImageUrl,
                CoverImageUrl = channelData.CoverImageUrl,
                CoverVideoUrl = channelData.CoverVideoUrl,
                IsEditable = channelData.IsEditable,
                Longitude = channelData.Longitude,
                Latitude = channelData.Latitude,
                Altitude = channelData.Altitude,
                ReadAccess = channelData.ReadAccess,
                WriteAcces = channelData.WriteAccess,
                Date = channelData.Updated,
                MainChannelId = channelData.User?.MainChannelId.ToString(),
                MainChannelImage = channelData.User?.ImageUrl,
                VisibilityOnDate = channelData.VisibilityOnDate,
                Fun = channelData.Fun,
                MicroformatType = MicroformatType.Story
            };

            return story;
        }

        /// <summary>
        /// The reverse mapping leaves out Date, MainChannelId, MainChannelImage and Fun. It also
        /// requires story.Id to be an integer string, because int.Parse throws on null or
        /// non-numeric text.
        /// </summary>
        public ChannelData Create(Story story)
        {
            return new ChannelData
            {
                Name = story.Name,
                Description = story.Description,
                ImageUrl = story.ImageUrl,
                CoverImageUrl = story.CoverImageUrl,
                CoverVideoUrl = story.CoverVideoUrl,
                WriteAccess = story.WriteAcces,
                ReadAccess = story.ReadAccess,
                Longitude = story.Longitude,
                Latitude = story.Latitude,
                Altitude = story.Altitude,
                IsEditable = story.IsEditable,
                Id = int.Parse(story.Id),
                VisibilityOnDate = story.VisibilityOnDate
            };
        }
    }
}
