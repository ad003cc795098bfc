/*
 * Checks two things. IParseXmlColor lookups against the three colours UtilsContainer loads, and
 * the ToSpecificFormat and SetSize extensions that choose and fill image URL templates. The colour
 * tests resolve from a fresh kernel each time, since UtilsContainer.Start also replaces the global
 * Resolver. The image tests use plain lists and need no container.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Bellalix.Models;
using Bellalix.Models.Server.AudioAsset;
using Bellalix.Models.Server.Channels;
using Bellalix.Utils.Tools;
using Ninject;
using Xunit;

namespace SelvaVik.Tests.Models
{
    /// <summary>
    /// xUnit never runs classes of the same collection in parallel, and every class here that
    /// resets the static Resolver joins "Resolver" so they run one after another.
    /// </summary>
    [Collection("Resolver")]
    public class ColourAndImageTests
    {
        /// <summary>
        /// "#4a90e2" matches the upper-case "#4A90E2" stored in the XML, so the hex match ignores
        /// case. An unknown, empty or null hex gives "Mivalor", the first colour in the file.
        /// </summary>
        [Theory]
        [InlineData("#4a90e2", "Blue")]
        [InlineData("#000000", "Black")]
        [InlineData("#123456", "Mivalor")]
        [InlineData("", "Mivalor")]
        [InlineData(null, "Mivalor")]
        public void ColourNameFromHexFallsBackToTheFirstColour(string hex, string name)
        {
            var colours = UtilsContainer.Start().Get<IParseXmlColor>();

            Assert.Equal(name, colours.ColorNameFromHex(hex));
        }

        [Theory]
        [InlineData("Blue", "#4A90E2")]
        [InlineData("Unknown", "#E4002B")]
        public void ColourHexFromNameFallsBackToTheFirstColour(string name, string hex)
        {
            var colours = UtilsContainer.Start().Get<IParseXmlColor>();

            // Despite its name, ColorHexToName takes a colour name and returns its hex. An unknown
            // name gives "#E4002B", the hex of the first colour.
            Assert.Equal(hex, colours.ColorHexToName(name));
            // The XML in UtilsContainer defines exactly three colours.
            Assert.Equal(3, colours.GetListColors().Count);
        }

        [Fact]
        public void ColoursBeforeSetUpAreNoColour()
        {
            // A parser that never had SetUp called answers "no_color" even for a hex present in
            // the XML, so SetUp must run before any lookup.
            Assert.Equal("no_color", new ParseXmlColor().ColorNameFromHex("#4A90E2"));
        }

        [Theory]
        [InlineData(ResolutionType.Avatar, "https://img/Avatar/a.jpg")]
        [InlineData(ResolutionType.Fullscreen, "https://img/Fullscreen/a.jpg")]
        [InlineData(ResolutionType.Thumbnail, "https://img/Thumbnail/a.jpg")]
        [InlineData(ResolutionType.Drop, "https://img/Drop/a.jpg")]
        [InlineData(ResolutionType.AvatarIndividual, "https://img//a.jpg")]
        [InlineData(ResolutionType.Original, "https://img/{0}/a.jpg")]
        public void ImageTemplatesTakeTheResolutionName(ResolutionType resolution, string url)
        {
            // The {0} slot receives the enum name for Avatar, Fullscreen, Thumbnail and Drop.
            // AvatarIndividual inserts an empty string, leaving "//". Original returns the
            // template unchanged.
            Assert.Equal(url, "https://img/{0}/a.jpg".ToSpecificFormat(resolution));
            Assert.Null(((string)null).ToSpecificFormat(resolution));
        }

        /// <summary>
        /// The list overload picks by position: AvatarHome 0, Fullscreen 1, Thumbnail 2, Drop 3.
        /// With only two images, Drop falls back to the first, and Player yields an empty string.
        /// </summary>
        [Theory]
        [InlineData(ResolutionMusicType.AvatarHome, 4, "u0")]
        [InlineData(ResolutionMusicType.Fullscreen, 4, "u1")]
        [InlineData(ResolutionMusicType.Thumbnail, 4, "u2")]
        [InlineData(ResolutionMusicType.Drop, 4, "u3")]
        [InlineData(ResolutionMusicType.Drop, 2, "u0")]
        [InlineData(ResolutionMusicType.Player, 4, "")]
        public void AudioImagesArePickedByPosition(ResolutionMusicType resolution, int count, string url)
        {
            IList<AudioImageUrl> images = Enumerable.Range(0, count).Select(i => new AudioImageUrl { imageUrl = "u" + i }).ToList();

            Assert.Equal(url, images.ToSpecificFormat(resolution));
        }

        /// <summary>
        /// Worked cases: 900x100 skips the 100 and 400 entries and uses the 1000 one. When nothing
        /// is large enough, as with 2000x2000, the last entry is used. Null sizes fall to the first
        /// entry and format as 0x0 in the {0}x{1} slots.
        /// </summary>
        [Theory]
        [InlineData(50, 40, "s100/50x40")]
        [InlineData(150, 300, "s400/150x300")]
        [InlineData(900, 100, "s1000/900x100")]
        [InlineData(2000, 2000, "s1000/2000x2000")]
        [InlineData(null, null, "s100/0x0")]
        public void AudioImageSizeIsTheFirstLargeEnough(int? width, int? height, string url)
        {
            IList<AudioImageUrl> images = new List<AudioImageUrl>
            {
                new AudioImageUrl { size = 100, imageUrl = "s100/{0}x{1}" },
                new AudioImageUrl { size = 400, imageUrl = "s400/{0}x{1}" },
                new AudioImageUrl { size = 1000, imageUrl = "s1000/{0}x{1}" }
            };

            Assert.Equal(url, images.SetSize(width, height));
        }

        /// <summary>
        /// Up to 600 the first URL's "original" segment is replaced by a size: 50 becomes 100,
        /// while both 300 and 600 become 400. At 1000 the second entry is returned unchanged.
        /// </summary>
        [Theory]
        [InlineData(50, 50, "img/100/a.jpg")]
        [InlineData(300, 300, "img/400/a.jpg")]
        [InlineData(600, 600, "img/400/a.jpg")]
        [InlineData(1000, 1000, "img/big/a.jpg")]
        public void ChannelImageSizeReplacesOriginal(int width, int height, string url)
        {
            IList<ChannelImageUrl> images = new List<ChannelImageUrl>
            {
                new ChannelImageUrl { Url = "img/original/a.jpg" },
                new ChannelImageUrl { Url = "img/big/a.jpg" }
            };

            Assert.Equal(url, images.SetSize(width, height));
        }
    }
}
