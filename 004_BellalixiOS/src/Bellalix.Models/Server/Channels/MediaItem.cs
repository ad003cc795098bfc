/*
 * Describes one piece of channel media that can carry raw bytes, a URL or a local path, plus text
 * and flags; nothing here enforces which of these is set. Latitude, Longitude and Altitude are
 * nullable, so having no location differs from a position of 0,0.
 */
using System;
using Bellalix.Models.Channels;

namespace Bellalix.Models.Server.Channels
{
	public class MediaItem
	{
		public string Id { get; set; }
		public string ChannelId { get; set; }
		public MediaType Type { get; set; }
		public byte[] File { get; set; }
		public string Url { get; set; }
		public string LocalPath { get; set; }
		public string FileExtension { get; set; }
		public string Description { get; set; }
		public string Title { get; set; }

		public ProfileContentType ProfileType { get; set; }


		public double? Latitude { get; set; }
		public double? Longitude { get; set; }
		public double? Altitude { get; set; }

        public ChannelImageMediaTypes ImageType { get; set; }
        public bool IsFromLibrary { get; set; }
		public bool LocationLocked { get; set; }

	}
}
