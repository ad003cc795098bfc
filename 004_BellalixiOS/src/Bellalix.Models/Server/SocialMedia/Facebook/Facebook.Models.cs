/*
 * Plain property bags shaped like Facebook JSON, with no logic. A FacebookPage carries its posts
 * with paging links, a picture, a cover and photos. Each Post carries like and comment summaries,
 * a share count and attachments, and attachments can nest through Subattachments to any depth.
 * Property spellings mix cases (Created_Time, created_time, Is_Silhouette), which a
 * case-insensitive name match, as Json.NET uses by default, maps to the same JSON field. Times and
 * Fan_Count stay as strings, so any parsing falls to the caller.
 */
using System;
using System.Collections.Generic;

namespace Bellalix.Models.Server.SocialMedia.Facebook
{
	public class AttachmentData
	{
		public PostData[] Data{ get; set; }
	}
	/// <summary>
	/// Pairs an object id with its comment thread; the thread's Data holds the comment list and
	/// paging.
	/// </summary>
	public class Comments
	{
		public Data comments { get; set; }
		public string id { get; set; }
	}
	public class Image
	{
		public int height { get; set; }
		public string src { get; set; }
		public int width { get; set; }
	}
	public class Attachment
	{
		public string description { get; set; }
		public string type { get; set; }
		public string title { get; set; }
		public Target target { get; set; }
		public string url { get; set; }
		public Media media { get; set; }
	}
	/// <summary>
	/// One comment with its author, like and reply counts, viewer flags, text and an optional
	/// attachment.
	/// </summary>
	public class CommentsData
	{
		public string created_time { get; set; }
		public From from{ get; set; }
		public int like_count { get; set; }
		public int comment_count { get; set; }
		public bool can_like { get; set; }
		public bool can_hide { get; set; }
		public string message { get; set; }
		public string id { get; set; }
		public Attachment attachment{ get; set; }
	}
	public class Cursors
	{
		public string after { get; set; }
		public string before { get; set; }
	}
	/// <summary>
	/// Serves two shapes. One is a comment list with paging. The other is a picture, through
	/// Is_Silhouette and Url, which is how Picture uses it in search results.
	/// </summary>
	public class Data
	{
		public IList<CommentsData> data { get; set; }
		public Paging paging { get; set; }
		public bool Is_Silhouette { get; set; }
		public string Url { get; set; }
	}
	public class Cover
	{
		/// <summary>
		/// The cover id is a long, while page and post ids are strings.
		/// </summary>
		public long Cover_Id { get; set; }
		public string Source { get; set; }
	}
	public class FacebookPage
	{
		public string Id { get; set; }
		public string Birthday { get; set; }
		public string Website { get; set; }
		public string Personal_Info { get; set; }
		public string Fan_Count { get; set; }
		public string Name { get; set; }
		public Posts Posts { get; set; }
		/// <summary>
		/// The page picture is wrapped in PictureData, whose Data holds the URL and the silhouette
		/// flag.
		/// </summary>
		public PictureData Picture { get; set;}
		public Cover Cover { get; set; }
		public Photos Photos { get; set; }
	}
	public class From
	{
		public string Name { get; set; }
		public long id { get; set; }
	}
	public class Images
	{
		public int Width { get; set; }
		public int Height { get; set; }
		public string Source { get; set; }
	}
	public class Media
	{
		public MediaImage Image { get; set; }
	}
	/// <summary>
	/// Attachment image size and source, reached through Attachment.media and PostData.Media.
	/// </summary>
	public class MediaImage
	{
		public int Width { get; set; }
		public int Height { get; set; }
		public string Src { get; set; }
	}
	/// <summary>
	/// Previous and Next are kept as plain link strings; fetching another page is left to the
	/// caller.
	/// </summary>
	public class Paging
	{
		public string Previous { get; set; }
		public string Next { get; set; }
	}
	/// <summary>
	/// Each photo lists several Images renditions, each with its own size and source, besides the
	/// photo's own width and height.
	/// </summary>
	public class Photos
	{
		public PhotosData[] Data{ get; set; }
	}
	public class PhotosData
	{
		public Images[] Images { get; set; }
		public int Width { get; set; }
		public int Height { get; set; }
		public string Id { get; set; }
	}
	public class PictureData
	{
		public ProfilePicture Data { get; set; }
	}
	/// <summary>
	/// Likes and Comments share SummaryInfo, whose Summary carries totals and viewer flags; Shares
	/// carries only a count.
	/// </summary>
	public class Post
	{
		public string Id { get; set; }
		public From From { get; set; }
		public SummaryInfo Likes { get; set; }
		public SummaryInfo Comments { get; set; }
		public ShareInfo Shares { get; set; }
		public string Message { get; set; }
		public string Created_Time { get; set; }
		public string Type { get; set; }
		public AttachmentData Attachments { get; set; }
		public string Link { get; set; }
		public string Source { get; set; }
		public string Full_Picture { get; set; }
	}
	/// <summary>
	/// Subattachments reuses AttachmentData, so attachments form a tree, and visiting every
	/// attachment means recursing into it.
	/// </summary>
	public class PostData
	{
		public string Title { get; set; }
		public string Description { get; set; }
		public Media Media { get; set; }
		public string Type { get; set; }
		public Target Target{ get; set;}
		public AttachmentData Subattachments { get; set; }
	}
	public class Posts
	{
		public Post[] Data { get; set; }
		public Paging Paging { get; set; }
	}
	public class ProfilePicture
	{
		public string Url { get; set; }
		public bool Is_Silhouette { get; set; }
	}
	public class ShareInfo
	{ 
		public int Count { get; set;}
	}
	public class SummaryData
	{
		public int Total_Count { get; set; }
		public bool Can_Comment { get; set; }
		public bool Can_Like { get; set; }
		public bool Has_Liked { get; set; }
	}
	public class SummaryInfo
	{
		public SummaryData Summary { get; set; }
		public IList<Comments> Data { get; set; }
	}
	public class Target
	{
		public string Id { get; set; }
		public string Source { get; set; }
		public string Descrition { get; set; }
	}

    /// <summary>
    /// One page of search results. Each Datum gives an id, a name, a verification flag and a
    /// picture whose data holds the URL.
    /// </summary>
    public class SearchData
    {
        public List<Datum> data { get; set; }
        public Paging paging { get; set; }
    }

    public class Picture
    {
        public Data data { get; set; }
    }

    public class Datum
    {
        public string id { get; set; }
        public string name { get; set; }
        public Picture picture { get; set; }
        public bool is_verified { get; set; }
    }

}
