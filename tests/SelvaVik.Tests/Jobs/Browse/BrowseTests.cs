/*
 * Runs xUnit tests of the Discovery screen and the search tab, each on its own AppOnPhone that a
 * using block disposes even when an assertion fails. Every test first signs in a new Person whose
 * account is created and confirmed through the backend. Screen content is read with Person.Texts,
 * which returns the texts of shown TextViews with one id in the last window, top to bottom, so
 * each list assertion checks order as well as content.
 */
using System;
using System.Linq;
using System.Net.Http;
using Android.Widget;
using Newtonsoft.Json.Linq;
using Xunit;

namespace SelvaVik.Tests.Jobs.Browse
{
    /// <summary>
    /// Test classes marked with the same collection name run their tests one after another, not in
    /// parallel.
    /// </summary>
    [Collection("Resolver")]
    public class BrowseTests
    {
        [Fact]
        public void DiscoveryShowsTheSectionsOfTheChosenFilter()
        {
            using (var app = new AppOnPhone())
            {
                var person = new Person(app).SignIn();
                Assert.Equal(new[] { "Recommended", "Trending Local", "Trending Global" }, person.Texts("title"));
                Assert.Contains("sportnews", person.Texts("text"));

                app.Device.Tap("filterRadioButton");
                // Distinct is needed because one channel can show in several sections under the
                // radio filter; it keeps first-seen order, so radio-tunis must appear above
                // jazz-fm.
                Assert.Equal(new[] { "radio-tunis", "jazz-fm" }, person.Texts("text").Distinct());

                app.Device.Tap("filterPodcastButton");
                Assert.Contains("stories-of-carthage", person.Texts("text"));
                // The radio channel must be gone after switching to podcasts, which shows that a
                // filter replaces the sections instead of adding to them.
                Assert.DoesNotContain("radio-tunis", person.Texts("text"));
            }
        }

        [Fact]
        public void MoreShowsEveryChannelOfTheSectionAndOneOpensItsTimeline()
        {
            using (var app = new AppOnPhone())
            {
                var person = new Person(app).SignIn();
                app.Device.Tap("moreText");
                Assert.Equal("Trending Global", app.Text("title_text_view_id"));
                Assert.Equal(new[] { "Selvavik", "Culturemag", "Sportnews" }, person.Texts("titleChannel"));

                // Row 1 is Culturemag. Its timeline title shows in lower case, and WaitFor holds
                // the test until the timeline's swipeContainer exists.
                app.Device.TapItem("recyclerViewResults", 1);
                app.WaitFor("swipeContainer");
                Assert.Equal("culturemag", app.Text("title_text_view_id"));
            }
        }

        [Fact]
        public void SearchFindsChannelsByTextAndOneOpensItsTimeline()
        {
            using (var app = new AppOnPhone())
            {
                var person = new Person(app).SignIn();
                // Every search test here uses index 3 of the bottom navigation as the search tab.
                app.Device.TapItem("bottom_navigation", 3);
                app.Device.Type("search_header_edittext", "sport");
                app.Device.Enter("search_header_edittext");
                Assert.Equal(new[] { "Sportnews" }, person.Texts("titleChannel"));

                app.Device.TapItem("search_channels_recyclerview", 0);
                app.WaitFor("swipeContainer");
                Assert.Equal("sportnews", app.Text("title_text_view_id"));
            }
        }

        [Fact]
        public void SearchStillAnswersWhenThePersonComesBackToTheApp()
        {
            using (var app = new AppOnPhone())
            {
                var person = new Person(app).SignIn();
                app.Device.TapItem("bottom_navigation", 3);
                var activity = app.Device.Activity;
                // These calls pause, stop, start and resume the activity in the order Android uses
                // when the person leaves the app and comes back; the search must still answer
                // afterwards.
                activity.PerformPause();
                activity.PerformStop();
                activity.PerformStart();
                activity.PerformResume();
                app.Device.Type("search_header_edittext", "sport");
                app.Device.Enter("search_header_edittext");
                Assert.Equal(new[] { "Sportnews" }, person.Texts("titleChannel"));
            }
        }

        [Fact]
        public void SearchSuggestsTheCategoriesAndSearchesThePickedOne()
        {
            using (var app = new AppOnPhone())
            {
                var person = new Person(app).SignIn();
                app.Device.TapItem("bottom_navigation", 3);
                app.Device.Tap("search_header_edittext");
                var field = app.Device.Find<AutoCompleteTextView>("search_header_edittext");
                // Reads each adapter entry by position, so the suggestions are checked in adapter
                // order without depending on what is drawn.
                var suggestions = Enumerable.Range(0, field.Adapter.Count).Select(n => field.Adapter.GetItem(n).ToString()).ToList();
                Assert.Equal(new[] { "Music", "News", "Sport", "Culture" }, suggestions);

                // The position is looked up by text. Picking Sport must both fill the field and
                // run the search.
                app.Device.TapItem("search_header_edittext", suggestions.IndexOf("Sport"));
                Assert.Equal("Sport", field.Text);
                Assert.Equal(new[] { "Sportnews" }, person.Texts("titleChannel"));
            }
        }

        [Fact]
        public void SearchLoadsTheNextPageWhenTheListIsScrolledToTheEnd()
        {
            using (var app = new AppOnPhone())
            {
                // A second Person that never signs in creates 53 channels, paging0 to paging52,
                // through the API.
                var owner = new Person(app);
                for (var i = 0; i < 53; i++)
                {
                    owner.Call(HttpMethod.Post, "api/channel", new JObject { ["Name"] = "paging" + i, ["Type"] = "Social" });
                }
                var person = new Person(app).SignIn();
                app.Device.TapItem("bottom_navigation", 3);
                app.Device.Type("search_header_edittext", "paging");
                app.Device.Enter("search_header_edittext");
                // Titles show capitalized, hence Paging. The first answer holds 51 of the 53
                // channels, so the last two can only come from a later page.
                Assert.Equal(51, person.Texts("titleChannel").Count(t => t.StartsWith("Paging")));

                app.Device.Enter("search_header_edittext");
                app.Device.Scroll("search_channels_recyclerview");
                // The distinct count shows that the last two channels arrived. The plain count on
                // the next line shows that no row already shown was added again.
                Assert.Equal(53, person.Texts("titleChannel").Where(t => t.StartsWith("Paging")).Distinct().Count());
                Assert.Equal(53, person.Texts("titleChannel").Count(t => t.StartsWith("Paging")));
            }
        }
    }
}
