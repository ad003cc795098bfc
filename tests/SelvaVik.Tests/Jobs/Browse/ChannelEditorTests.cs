/*
 * Drives the app on a phone through the channel editor and checks each change both on screen and
 * through the server API. The tests create a channel with a picture and a searched feed, remove a
 * feed and delete a channel, reorder the person's channels and favorites across a restart, and
 * edit the profile channel. Each test opens an AppOnPhone in a using block, so it is disposed when
 * the test ends. Each test then works through a Person whose Call returns the server's JSON reply.
 * Server state that the app must find at start, such as a channel or a subscription, is made with
 * Call before SignIn.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using Bellalix.Models.Server.Channels;
using Newtonsoft.Json.Linq;
using Xunit;

namespace SelvaVik.Tests.Jobs.Browse
{
    /// <summary>
    /// xUnit runs the tests of one named collection one after another, never in parallel with each
    /// other.
    /// </summary>
    [Collection("Resolver")]
    public class ChannelEditorTests
    {
        /// <summary>
        /// In the third bottom tab, row 0 of the list is the Create entry (the drag test below
        /// finds its title first), so tapping it opens an empty editor.
        /// </summary>
        [Fact]
        public void ANewChannelKeepsItsDescriptionPictureAndAFeedFoundBySearch()
        {
            using (var app = new AppOnPhone())
            {
                var person = new Person(app).SignIn();
                app.Device.TapItem("bottom_navigation", 2);
                app.Device.TapItem("recyclerView", 0);
                app.Device.Type("editName", "walks");
                app.Device.Type("description_edittext_id", "Long walks");
                // A fresh name in the temp folder keeps runs from sharing a picture file. Only a
                // few bytes are written because the test checks just that the server holds an
                // image URL, not what the image shows.
                var picture = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".jpg");
                File.WriteAllBytes(picture, new byte[] { 0xFF, 0xD8, 0xFF });
                app.Device.Tap("channelImage");
                app.Device.Pick(picture);
                app.Device.Tap("addYoutubeFeed/closeAddFeedButton");
                app.Device.Type("searchFeedsField", "selvavik");
                app.Device.Enter("searchFeedsField");
                // The first search result is taken, so the search for selvavik has to list the
                // SelvaVik TV feed first for the feed check below to pass.
                app.Device.TapItem("options_recycler_view", 0);
                app.Device.Tap("okButton");

                Assert.Contains("walks", person.Texts("titleChannel"));
                // Single fails when the server has no channel named walks and also when it has
                // more than one.
                var made = person.Call(HttpMethod.Get, "api/channel/User", null)["Data"].Single(c => (string)c["Name"] == "walks");
                Assert.Equal("Long walks", (string)made["Description"]);
                Assert.Equal("SelvaVik TV", (string)made["SocialNetworks"].Single()["Name"]);
                Assert.NotNull((string)made["ImageUrl"]);
            }
        }

        /// <summary>
        /// The channel is posted with one feed before sign-in. In the list it lands in row 2, after
        /// Create and the one channel already there, which is where the drag test also finds a new
        /// channel.
        /// </summary>
        [Fact]
        public void EditingAChannelKeepsAFeedRemovedAndDeletingItTakesItOut()
        {
            using (var app = new AppOnPhone())
            {
                var person = new Person(app);
                var feed = new JObject { ["Id"] = "selvavik", ["Name"] = "SelvaVik TV", ["Type"] = "Youtube" };
                var id = (string)person.Call(HttpMethod.Post, "api/channel", new JObject { ["Name"] = "walks", ["SocialNetworks"] = new JArray(feed) })["Data"]["Id"];
                person.SignIn();
                app.Device.TapItem("bottom_navigation", 2);
                app.Device.TapItem("recyclerView", 2);
                app.WaitFor("swipeContainer");
                app.Device.Tap("edit_image_button_id");
                // Closing the first feed and saving with okButton must leave the stored channel
                // with an empty SocialNetworks list, not just hide the feed on screen.
                app.Device.Tap("firstFeed/closeAddFeedButton");
                app.Device.Tap("okButton");
                Assert.Empty(person.Call(HttpMethod.Get, "api/channel/" + id, null)["Data"]["SocialNetworks"]);

                app.Device.Tap("edit_image_button_id");
                // Reopening the editor shows no first feed, so the removal also holds when the
                // editor loads the channel again.
                Assert.Null(app.Device.Find("firstFeed"));
                app.Device.Tap("deleteButton");
                // button1 is the id Android gives the positive button of an alert dialog, here the
                // delete confirmation.
                app.Device.Tap("button1");
                Assert.DoesNotContain("walks", person.Texts("titleChannel"));
                // After deletion, asking for the channel by id answers with an error whose message
                // is NotFound.
                Assert.Equal("NotFound", (string)person.Call(HttpMethod.Get, "api/channel/" + id, null)["Error"]["ErrorMessage"]);
            }
        }

        /// <summary>
        /// Subscribing to channels 1351 and 1352 before sign-in gives the favorites tab more than
        /// one row to drag.
        /// </summary>
        [Fact]
        public void DraggingInMyChannelsAndFavoritesSavesTheOrderShownAndKeepsItAfterStart()
        {
            using (var app = new AppOnPhone())
            {
                var person = new Person(app);
                person.Call(HttpMethod.Post, "api/channel/1351/subscription", null);
                person.Call(HttpMethod.Post, "api/channel/1352/subscription", null);
                person.SignIn();
                app.Device.TapItem("bottom_navigation", 2);
                app.Device.TapItem("recyclerView", 0);
                app.Device.Type("editName", "walks");
                app.Device.Tap("okButton");
                // After walks is created, the list reads Create, the existing channel, walks.
                // Dragging row 2 to row 1 puts walks first among the person's channels, and mine
                // holds the titles without Create.
                app.Device.Drag("recyclerView", 2, 1);
                var mine = person.Texts("titleChannel").Skip(1).ToArray();
                Assert.Equal("walks", mine[0]);
                // Dragging a channel onto row 0 must not move it above Create, so the list has to
                // equal the order before this drag.
                app.Device.Drag("recyclerView", 1, 0);
                Assert.Equal(new[] { "Create" }.Concat(mine), person.Texts("titleChannel"));
                // Tab 1 holds the followed channels, and swapping their first two rows changes
                // that order too.
                app.Device.TapItem("bottom_navigation", 1);
                app.Device.Drag("recyclerView", 1, 0);
                var followed = person.Texts("titleChannel");
                var saved = person.Call(HttpMethod.Get, "api/channel/User", null)["Data"].Select(c => (string)c["Name"]);
                // The server lists the person's channels and then the followed ones in the order
                // shown. Names are compared in lower case because screen titles can differ in case
                // from stored names.
                Assert.Equal(mine.Concat(followed).Select(n => n.ToLower()), saved);

                // After a restart the app opens on the discovery list, and both tabs must come
                // back in the saved order.
                app.Restart();
                app.WaitFor("discoveryItemRecyclerView");
                app.Device.TapItem("bottom_navigation", 1);
                Assert.Equal(followed, person.Texts("titleChannel"));
                app.Device.TapItem("bottom_navigation", 2);
                Assert.Equal(mine, person.Texts("titleChannel").Skip(1));
            }
        }

        [Fact]
        public void TheProfileEditorChecksTheNameAndKeepsTheDescriptionAndALinkedAccount()
        {
            using (var app = new AppOnPhone())
            {
                var person = new Person(app).SignIn();
                app.Device.TapItem("bottom_navigation", 2);
                app.Device.Tap("settings_image_button_id");
                app.Device.TapItem("options_recycler_view", 0);
                // A two-letter name is refused: the editor's back button shows the message instead
                // of saving, and dismissing it with button1 leaves the typed text in place.
                app.Device.Type("editName", "ab");
                app.Device.Tap("backButton");
                Assert.Equal("Please enter a channel name.", app.Text("message"));
                app.Device.Tap("button1");
                Assert.Equal("ab", app.Text("editName"));
                // Device.Back leaves without saving, so on reopening the name is still the
                // default, the part of the email before @.
                app.Device.Back();

                app.Device.TapItem("options_recycler_view", 0);
                Assert.Equal(person.Email.Split('@')[0], app.Text("editName"));
                app.Device.Type("description_edittext_id", "All about me");
                app.Device.Tap("addFacebookFeed/closeAddFeedButton");
                // With a valid name the editor's back button saves, and the server then holds the
                // description and exactly one feed, of type Facebook.
                app.Device.Tap("backButton");
                var profile = person.Call(HttpMethod.Get, "api/channel/mainChannel", null)["Data"];
                Assert.Equal("All about me", (string)profile["Description"]);
                Assert.Equal((int)SocialNetworkTypes.Facebook, (int)profile["SocialNetworks"].Single()["Type"]);

                // Reopening reads the saved profile back into the editor, with both the
                // description and the Facebook feed entry.
                app.Device.TapItem("options_recycler_view", 0);
                Assert.Equal("All about me", app.Text("description_edittext_id"));
                Assert.NotNull(app.Device.Find("facebookFeed"));
            }
        }
    }
}
