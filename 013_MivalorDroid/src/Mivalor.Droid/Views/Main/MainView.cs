/*
 * Runs the app's main screen. It has a toolbar with a title and a settings button, a four-tab
 * bottom navigation bar that swaps fragments into the content frame, and a music player view. The
 * constructor finds the views, resolves services and wires the settings button and tab selection.
 * InitToolBar stores the channel colour that tints the active tab. InitTabLayout resolves the four
 * tab controllers and must run before any tab can load. Every tab change goes through
 * LoadFragment, which greys all tabs before it colours the chosen one.
 */
using System;
using Android.App;
using Android.Support.V4.App;
using Android.Support.Design.Widget;
using Android.Text;
using Android.Text.Style;
using Android.Views;
using Android.Widget;
using Bellalix.Utils.Tools;
using Mivalor.Droid.Views.MusicViewPlayer;
using Mivalor.Logic.DataLogic;
using Mivalor.Logic.Premium;
using Mivalor.ViewControllers.Discovery;
using Mivalor.ViewControllers.Favorites;
using Mivalor.ViewControllers.MyChannels;
using Mivalor.ViewControllers.Search;
using Mivalor.ViewControllers.Settings;
using XLabs.Ioc;

namespace Mivalor.Droid.Views.Main
{
    public class MainView : Java.Lang.Object
    {
        private View view;

        private ViewPlayer viewPlayer;

        private Android.Support.V7.Widget.Toolbar toolBar;
        private Android.Support.V4.App.FragmentManager fragmentManager;
        private IColorsServices<Android.Graphics.Color> colorService;

        private ILocalize localize;

        /// <summary>
        /// Colour name stored by InitToolBar. LoadFragment passes it to the colour service to tint
        /// the active tab, and GetResourceFromColor lowercases it into drawable names.
        /// </summary>
        private string color;
        private TextView titleTextView;
        private ImageButton circleImageView;
        private IDataManager dataManager;
        private Bellalix.Services.MediaServices.IImageEditor<Android.Graphics.Bitmap> imageEditor;

        private IMyChannelsViewController myChannelsViewController;
        private ISearchViewController searchViewController;
        private IFavoritesViewController favoritesViewController;
        private IDiscoveryViewController discoveryViewController;

        private bool showTutorial;
        private BottomNavigationView bottomNavigation;

        /// <summary>
        /// The passed view must contain main_toolbar, bottom_navigation and viewPlayerMusic, and
        /// the toolbar must contain the title and settings button. The lookups below fail with a
        /// null reference if any is missing.
        /// </summary>
        public MainView(View view, Android.Support.V4.App.FragmentManager fragmentManager, bool showTutorial)
        {
            this.showTutorial = showTutorial;

            this.view = view;
            this.toolBar = this.view.FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.main_toolbar);
            this.titleTextView = (TextView)this.toolBar.FindViewById(Resource.Id.title_text_view_id);
            this.titleTextView.Visibility = ViewStates.Visible;
            this.circleImageView = (ImageButton)this.toolBar.FindViewById(Resource.Id.settings_image_button_id);
            this.circleImageView.Visibility = ViewStates.Visible;

            this.fragmentManager = fragmentManager;

            this.colorService = Resolver.Resolve<IColorsServices<Android.Graphics.Color>>();
            this.localize = Resolver.Resolve<ILocalize>();
            this.dataManager = Resolver.Resolve<IDataManager>();

            // The starting title matches Discovery, the tab that InitTabLayout selects first.
            titleTextView.Text = localize.GetString("Discovery");

            // Each tap resolves a settings controller and adds it over fullpostFrame with slide
            // animations. The transaction goes on the back stack so Back removes it. The resolved
            // object must be a support Fragment, or the cast throws.
            circleImageView.Click += delegate
            {
                var settingsToolbarController = Resolver.Resolve<ISettingsViewController>();

                if (settingsToolbarController != null)
                {
                    if (settingsToolbarController != null)
                    {
                        ((Android.Support.V4.App.FragmentActivity)DroidApplication.currentActivity).SupportFragmentManager.BeginTransaction().SetCustomAnimations(Resource.Animation.slide_in_right, Resource.Animation.slide_out_left, Resource.Animation.slid_in_left, Resource.Animation.slide_out_right)
                            .AddToBackStack(null).Add(Resource.Id.fullpostFrame, (Android.Support.V4.App.Fragment)settingsToolbarController).CommitAllowingStateLoss();
                    }
                }
            };

            imageEditor = Resolver.Resolve<Bellalix.Services.MediaServices.IImageEditor<Android.Graphics.Bitmap>>();

            bottomNavigation = view.FindViewById<BottomNavigationView>(Resource.Id.bottom_navigation);
            bottomNavigation.NavigationItemSelected += BottomNavigation_NavigationItemSelected;
            // Extension from ShiftModeBottomNavigationView; passing false twice turns off both the
            // menu's and the items' shifting behaviour.
            bottomNavigation.SetShiftMode(false,false);
        }

        /// <summary>
        /// The colour is stored at once on the calling thread, but the toolbar background is only
        /// set later on the UI thread.
        /// </summary>
        public void InitToolBar(string color)
        {
            this.color = color;
            ((Activity)DroidApplication.currentActivity).RunOnUiThread(() =>
            {
                this.toolBar.SetBackgroundColor(this.colorService.GetColor(color));
            });
        }

        /// <summary>
        /// Resolves the tab controllers on the UI thread. Until this runs, LoadFragment finds null
        /// controllers and only recolours the tabs.
        /// </summary>
        public void InitTabLayout()
        {
            ((Activity)DroidApplication.currentActivity).RunOnUiThread(() =>
            {
                this.myChannelsViewController = Resolver.Resolve<IMyChannelsViewController>();
                this.searchViewController = Resolver.Resolve<ISearchViewController>();
                this.favoritesViewController = Resolver.Resolve<IFavoritesViewController>();
                this.discoveryViewController = Resolver.Resolve<IDiscoveryViewController>();

                this.bottomNavigation.SelectedItemId = Resource.Id.action_discovery;
                LoadFragment(Resource.Id.action_discovery);
            });
        }

        /// <summary>
        /// Maps position 0 to Discovery, 1 to Favorites, 2 to MyChannels and 3 to Search; any other
        /// value does nothing. Unlike the Init methods it does not marshal to the UI thread, so it
        /// must be called from the UI thread.
        /// </summary>
        public void SelectTab(int position)
        {
            if (position == 0)
            {
                this.bottomNavigation.SelectedItemId = Resource.Id.action_discovery;
                LoadFragment(Resource.Id.action_discovery);
            }
            else if (position == 1)
            {
                this.bottomNavigation.SelectedItemId = Resource.Id.action_favorites;
                LoadFragment(Resource.Id.action_favorites);
            }
            else if (position == 2)
            {
                this.bottomNavigation.SelectedItemId = Resource.Id.action_mychannels;
                LoadFragment(Resource.Id.action_mychannels);
            }
            else if (position == 3)
            {
                this.bottomNavigation.SelectedItemId = Resource.Id.action_search;
                LoadFragment(Resource.Id.action_search);
            }
        }

        /// <summary>
        /// Builds the music player and passes it the shuffle-allowed, back-visible and
        /// repeat-visible flags in that order. It publishes the player through
        /// DroidApplication.viewPlayer and adds it to fill the viewPlayerMusic container.
        /// </summary>
        public void InitViewPlayer()
        {
            ((Activity)DroidApplication.currentActivity).RunOnUiThread(() =>
            {
                RelativeLayout.LayoutParams layoutParams = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);

                this.viewPlayer = new ViewPlayer(DroidApplication.currentActivity);

                this.viewPlayer.ConfigureButtons(Resolver.Resolve<IVisualElementsAvailabilityManager>().IsShuffleAllowed(), 
                    Resolver.Resolve<IVisualElementsAvailabilityManager>().IsBackVisible(), 
                    Resolver.Resolve<IVisualElementsAvailabilityManager>().IsRepeatVisible());

                DroidApplication.viewPlayer = viewPlayer;
                ((RelativeLayout)this.view.FindViewById<RelativeLayout>(Resource.Id.viewPlayerMusic)).AddView(this.viewPlayer, layoutParams);
            });
        }

        /// <summary>
        /// Greys all four tabs first. For a known tab id it then tints that tab's icon and label
        /// with the stored colour, sets the toolbar title and replaces content_frame with the tab's
        /// controller. Any other id leaves every tab grey and loads nothing.
        /// </summary>
        void LoadFragment(int id)
        {
            Android.Support.V4.App.Fragment fragment = null;

            DeselectAll();

            if (id == Resource.Id.action_discovery)
            {
                fragment = (Android.Support.V4.App.Fragment)discoveryViewController;
                // SrcIn keeps the icon's shape and alpha but paints every visible pixel in the
                // channel colour.
                bottomNavigation.Menu.FindItem(Resource.Id.action_discovery).Icon.SetColorFilter(colorService.GetColor(color), Android.Graphics.PorterDuff.Mode.SrcIn);

                SpannableString spanString = new SpannableString(localize.GetString("Discovery"));
                titleTextView.Text = localize.GetString("Discovery");
                // The span runs from 0 to the string's length, so the whole label takes the
                // colour.
                spanString.SetSpan(new ForegroundColorSpan(colorService.GetColor(color)), 0, spanString.Length(), 0);
                bottomNavigation.Menu.FindItem(Resource.Id.action_discovery).SetTitle(spanString);
            }
            else if (id == Resource.Id.action_favorites)
            {
                fragment = (Android.Support.V4.App.Fragment)favoritesViewController;
                bottomNavigation.Menu.FindItem(Resource.Id.action_favorites).Icon.SetColorFilter(colorService.GetColor(color), Android.Graphics.PorterDuff.Mode.SrcIn);

                SpannableString spanString = new SpannableString(localize.GetString("Favorites"));
                titleTextView.Text = localize.GetString("Favorites");
                spanString.SetSpan(new ForegroundColorSpan(colorService.GetColor(color)), 0, spanString.Length(), 0);
                bottomNavigation.Menu.FindItem(Resource.Id.action_favorites).SetTitle(spanString);
            }
            else if (id == Resource.Id.action_mychannels)
            {
                fragment = (Android.Support.V4.App.Fragment)myChannelsViewController;
                bottomNavigation.Menu.FindItem(Resource.Id.action_mychannels).Icon.SetColorFilter(colorService.GetColor(color), Android.Graphics.PorterDuff.Mode.SrcIn);

                SpannableString spanString = new SpannableString(localize.GetString("MyChannels"));
                titleTextView.Text = localize.GetString("MyChannels");
                spanString.SetSpan(new ForegroundColorSpan(colorService.GetColor(color)), 0, spanString.Length(), 0);
                bottomNavigation.Menu.FindItem(Resource.Id.action_mychannels).SetTitle(spanString);
            }
            else if (id == Resource.Id.action_search)
            {
                fragment = (Android.Support.V4.App.Fragment)searchViewController;
                bottomNavigation.Menu.FindItem(Resource.Id.action_search).Icon.SetColorFilter(colorService.GetColor(color), Android.Graphics.PorterDuff.Mode.SrcIn);

                SpannableString spanString = new SpannableString(localize.GetString("Search"));
                titleTextView.Text = localize.GetString("Search");
                spanString.SetSpan(new ForegroundColorSpan(colorService.GetColor(color)), 0, spanString.Length(), 0);
                bottomNavigation.Menu.FindItem(Resource.Id.action_search).SetTitle(spanString);
            }

            // Reached when the id is not one of the four tabs or when InitTabLayout has not yet
            // resolved the controller; only the recolouring has happened.
            if (fragment == null)
                return;

            // Replace removes whatever fragment is in content_frame. A plain Commit throws if it
            // runs after the activity has saved its state.
            fragmentManager.BeginTransaction().Replace(Resource.Id.content_frame, fragment).Commit();
        }

        /// <summary>
        /// The item's checked state is cleared, and the highlight comes only from the colours set
        /// in LoadFragment.
        /// </summary>
        void BottomNavigation_NavigationItemSelected(object sender, BottomNavigationView.NavigationItemSelectedEventArgs e)
        {
            e.Item.SetChecked(false);
            LoadFragment(e.Item.ItemId);
        }

        /// <summary>
        /// Each label is rebuilt from its localised string with a grey span, so the colour span of
        /// the previous active tab is dropped, not layered on.
        /// </summary>
        void DeselectAll()
        {
            bottomNavigation.Menu.FindItem(Resource.Id.action_discovery).Icon.SetColorFilter(colorService.GetColor("CoolGrey"), Android.Graphics.PorterDuff.Mode.SrcIn);
            SpannableString spanString = new SpannableString(localize.GetString("Discovery"));
            spanString.SetSpan(new ForegroundColorSpan(colorService.GetColor("CoolGrey")), 0, spanString.Length(), 0);
            bottomNavigation.Menu.FindItem(Resource.Id.action_discovery).SetTitle(spanString);

            bottomNavigation.Menu.FindItem(Resource.Id.action_favorites).Icon.SetColorFilter(colorService.GetColor("CoolGrey"), Android.Graphics.PorterDuff.Mode.SrcIn);
            SpannableString spanString2 = new SpannableString(localize.GetString("Favorites"));
            spanString2.SetSpan(new ForegroundColorSpan(colorService.GetColor("CoolGrey")), 0, spanString2.Length(), 0);
            bottomNavigation.Menu.FindItem(Resource.Id.action_favorites).SetTitle(spanString2);

            bottomNavigation.Menu.FindItem(Resource.Id.action_mychannels).Icon.SetColorFilter(colorService.GetColor("CoolGrey"), Android.Graphics.PorterDuff.Mode.SrcIn);
            SpannableString spanString3 = new SpannableString(localize.GetString("MyChannels"));
            spanString3.SetSpan(new ForegroundColorSpan(colorService.GetColor("CoolGrey")), 0, spanString3.Length(), 0);
            bottomNavigation.Menu.FindItem(Resource.Id.action_mychannels).SetTitle(spanString3);

            bottomNavigation.Menu.FindItem(Resource.Id.action_search).Icon.SetColorFilter(colorService.GetColor("CoolGrey"), Android.Graphics.PorterDuff.Mode.SrcIn);
            SpannableString spanString4 = new SpannableString(localize.GetString("Search"));
            spanString4.SetSpan(new ForegroundColorSpan(colorService.GetColor("CoolGrey")), 0, spanString4.Length(), 0);
            bottomNavigation.Menu.FindItem(Resource.Id.action_search).SetTitle(spanString4);
        }

        /// <summary>
        /// Builds a drawable name from a tab position and the stored colour; for example, position
        /// 1 with colour "Red" gives "ic_favorites_red". Positions outside 0 to 3 give an empty
        /// string, and a null colour throws at ToLower.
        /// </summary>
        private string GetResourceFromColor(int position)
        {
            if (position == 0)
            {
                return "ic_discovery_" + this.color.ToLower();
            }
            else if (position == 1)
            {
                return "ic_favorites_" + this.color.ToLower();
            }
            else if (position == 2)
            {
                return "ic_mychannels_" + this.color.ToLower();
            }
            else if (position == 3)
            {
                return "ic_search_" + this.color.ToLower();
            }
            else
            {
                return string.Empty;
            }
        }
    }
}
