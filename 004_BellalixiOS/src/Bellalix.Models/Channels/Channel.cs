/*
 * Client model of a channel with its metadata, access settings, coordinates, assets, categories
 * and stories. The constructor sets defaults: a colour, private write access, public read access
 * and empty lists. The Color setter ignores empty input, so the colour is never empty. Clone
 * builds a separate Channel whose lists and local image live in new containers, while the list
 * elements, BackgroundLocal and PackagesIDs stay shared with the source.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Bellalix.Models.Server.Channels;

namespace Bellalix.Models.Channels
{
    public class Channel
    {
        /// <summary>
        /// Backing field for Color. The constructor stores a default and the setter rejects null or
        /// empty values, so this is never empty after construction.
        /// </summary>
        private string color;

        public Channel()
        {
            Categories = new List<Category>();
            SocialNetworks = new List<SocialNetwork>();
            Assets = new List<AssetBase>();
            Stories = new List<Channel>();
            Color = "Mivalor";
            WriteAcces = AccessType.Private;
            ReadAccess = AccessType.Public;
            PackagesIDs = new List<TierType>();
        }

        public string Id { get; set; }
        
        public DateTime Date { get; set; }

        public DateTime LastOpened { get; set; }

        public int Order { get; set; }

        public string OwnerName { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }

        public bool IsProfileChannel { get; set; }

        public bool IsMyChannel { get; set; }

        public bool IsFollowing { get; set; }

        public string ImageUrl { get; set; }

        public byte[] ImageLocal { get; set; }

        public string ImageLocalChannelId{ get; set; }

        public string Signature { get; set; }

        public string Logo { get; set; }

        public string BackgroundImage { get; set; }

        public byte[] BackgroundLocal { get; set;}

        /// <summary>
        /// Assigning null or "" is silently ignored and the previous colour stays; for example,
        /// setting Color = "" right after construction leaves "Mivalor".
        /// </summary>
        public string Color
        {
            get
            {
                return color;
            }
            set
            {
                if (!string.IsNullOrEmpty(value))
                {
                    color = value;
                }
            }
        }


        public bool IsEditable { get; set; }


        public bool IsPremiumContentAvailable { get; set; }


        public bool IsSubscribed { get; set; }


        public AccessType ReadAccess { get; set; }


        public AccessType WriteAcces { get; set; }


        public double? Longitude { get; set; }


        public double? Latitude { get; set; }


        public double? Altitude { get; set; }


        public bool IsMagazine { get; set; }


        public IEnumerable<Category> Categories { get; private set; }

        public List<SocialNetwork> SocialNetworks { get; set; }

        public List<AssetBase> Assets { get; private set; }

        public IEnumerable<Channel>  Stories { get; private set; }

        public ChannelType Type { get; set; }

        public List<TierType> PackagesIDs { get; set; }

        public int FollowersNumber { get; set; }

        public int NewContentNumber { get; set; }

        /// <summary>
        /// Copies properties one by one into a new Channel, whose own constructor runs first.
        /// Anything not assigned below, such as LastOpened, keeps the constructor default.
        /// </summary>
        public Channel Clone()
        {
            var c = new Channel();

            c.Id = Id;
            c.Altitude = Altitude;
            // ToList gives the copy its own list, so adding or removing assets on one channel does
            // not change the other, but both share the asset objects. A null list stays null.
            c.Assets = Assets == null ? null : Assets.ToList();
            c.BackgroundImage = BackgroundImage;
            // Assigned by reference, so both channels share the same background byte array.
            c.BackgroundLocal = BackgroundLocal;
            c.Categories = Categories == null ? null : Categories.ToList();
            // Goes through the setter; the source colour is never empty, so the copy always
            // receives it.
            c.Color = Color;
            c.Date = Date;
            c.Description = Description;
            c.FollowersNumber = FollowersNumber;
            // ToArray copies the bytes, so the clone's local image is independent of the source,
            // unlike BackgroundLocal.
            c.ImageLocal = ImageLocal == null ? null : ImageLocal.ToArray();
            c.ImageLocalChannelId = ImageLocalChannelId;
            c.ImageUrl = ImageUrl;
            c.IsEditable = IsEditable;
            c.IsFollowing = IsFollowing;
            c.IsMagazine = IsMagazine;
            c.IsMyChannel = IsMyChannel;
            c.IsPremiumContentAvailable = IsPremiumContentAvailable;
            c.IsProfileChannel = IsProfileChannel;
            c.IsSubscribed = IsSubscribed;
            c.Latitude = Latitude;
            c.Logo = Logo;
            c.Longitude = Longitude;
            c.Name = Name;
            c.NewContentNumber = NewContentNumber;
            c.Order = Order;
            c.OwnerName = OwnerName;
            // Assigned by reference: both channels point to the same package list, so changes made
            // through one are seen by the other.
            c.PackagesIDs = PackagesIDs;
            c.ReadAccess = ReadAccess;
            c.Signature = Signature;
            c.SocialNetworks = SocialNetworks == null ? null : SocialNetworks.ToList(); ;
            c.Stories = Stories == null ? null : Stories.ToList(); ;
            c.Type = Type;
            c.WriteAcces = WriteAcces;

            return c;
        }
    } 
}
