/*
 * Property bags for Instagram JSON responses, with no logic. Data gathers the fields of a media
 * item (caption, images, videos, likes, comment count, location) and of a user profile (username,
 * bio, website, Counts) in one class. InstagramUserData and InstagramSearchUser wrap one or many
 * Data records together with a Meta status code. InstagramProfile pairs a Data list with a
 * follower count.
 */
using System;
using System.Collections.Generic;

namespace Bellalix.Models.Server.SocialMedia.Instagram
{
	public class User
	{
		public string UserName{ get; set;}
		public string Profile_picture { get; set; }
		public string Id { get; set; }
	}

	/// <summary>
	/// The author of a comment or caption; unlike User, it also has Full_Name and Type.
	/// </summary>
	public class From
	{
		public string UserName { get; set; }
		public string Full_Name { get; set; }
		public string Type { get; set; }
		public string Id { get; set; }
		public string Profile_picture { get; set; }
	}

	public class Caption
	{
		public string Created_time { get; set; }
		public string Text { get; set; }
		public From From { get; set; }
		public string Id { get; set; }
	}

	/// <summary>
	/// Holds only the number of comments; comment text comes in CommentsData as Datum entries.
	/// </summary>
	public class Comments
	{
		public int Count { get; set; }
	}

	/// <summary>
	/// Coordinates are doubles, and street_address keeps its lower-case spelling.
	/// </summary>
	public class Location
	{
		public double Latitude { get; set; }
		public double Longitude { get; set; }
		public string Id { get; set; }
		public string street_address { get; set; }
		public string Name { get; set; }
	}

	/// <summary>
	/// created_time stays a string and Users_in_photo an untyped object list, so the caller
	/// converts both.
	/// </summary>
	public class Data
	{
		public Comments Comments { get; set; }
		public Caption Caption { get; set; }
		public Likes Likes { get; set; }
		public string Link { get; set; }
		public User User { get; set; }
		public string created_time { get; set; }
		public Images Images { get; set; }
		public string Type { get; set; }
		public IList<object> Users_in_photo { get; set; }
		public string Filter { get; set; }
		public IList<string> Tags { get; set; }
		public string Id { get; set; }
		public Location Location { get; set; }
		public Videos Videos { get; set; }
		public bool User_Has_Liked { get; set; }
		public string Username { get; set; }
		public string Bio { get; set; }
		public string Website { get; set; }
		public string Profile_picture { get; set; }
		public string Full_name { get; set; }
		public Counts Counts { get; set;}
	}
	
	/// <summary>
	/// Three renditions of the same media, each a Resolution with a URL and a pixel size.
	/// </summary>
	public class Images
	{
		public Resolution Low_resolution { get; set; }
		public Resolution Thumbnail { get; set; }
		public Resolution Standard_resolution { get; set; }
	}
	
	public class InstagramProfile
	{
		public IList<Data> Data{ get; set;}
		public int NumberOfFollowers { get; set; }
	}

    public class Likes
    {
        public int Count { get; set; }
    }
	
	public class Resolution
	{
		public string Url { get; set; }
		public int Width { get; set; }
		public int Height { get; set; }
	}

	/// <summary>
	/// Besides its two resolutions, Videos repeats most media fields, with Caption, Location and
	/// Users_in_photo typed as object.
	/// </summary>
	public class Videos
	{
		public Resolution Low_resolution { get; set; }
		public Resolution Standard_resolution { get; set; }
		public Comments Comments { get; set; }
		public object Caption { get; set; }
		public Likes Likes { get; set; }
		public string Link { get; set; }
		public string Created_time{ get; set; }
		public Images Images { get; set; }
		public string Type { get; set; }
		public object Users_in_photo { get; set; }
		public string Filter { get; set; }
		public IList<object> Tags { get; set; }
		public string Id { get; set; }
		public User User { get; set; }
		public object Location { get; set; }
	}

	public class CommentsData
	{
		public IList<Datum> data { get; set; }
	}

	public class Datum
	{
		public string Created_time{ get; set;}
		public string Text{ get; set;}
		public From From{ get; set;}
		public string Id{ get; set;}
	}

	public class InstagramUserData
	{
		public Meta Meta { get; set; }
		public Data Data { get; set; }
	}

	/// <summary>
	/// Code is the numeric status carried with the response.
	/// </summary>
	public class Meta
	{
		public int Code { get; set; }
	}

	/// <summary>
	/// Totals for a user profile: media count, followed_by and follows.
	/// </summary>
	public class Counts
	{
		public int media { get; set; }
		public int followed_by { get; set; }
		public int follows { get; set; }
	}

	public class InstagramSearchUser
	{
		public Meta Meta { get; set; }
		public IEnumerable<Data> Data { get; set; }
	}

	public class InstagramFollowers
	{
		public Data Data { get; set; }
	}
}
