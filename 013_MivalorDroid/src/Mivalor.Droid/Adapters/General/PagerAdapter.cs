/*
 * Keeps a list of fragments and a parallel list of titles for a view pager, and serves pages and
 * titles by index in the order they were added.
 */
using Android.Support.V4.App;
using System.Collections.Generic;

namespace Mivalor.Droid.Adapters.General
{
    public class PagerAdapter : FragmentPagerAdapter
    {
        List<Fragment> fragmentList = new List<Fragment>();
        List<string> fragmentTitleList = new List<string>();

        public PagerAdapter(FragmentManager fragmentManager) : base(fragmentManager)
        {
        }

        public void AddFragment(Fragment fragment, string title)
        {
            fragmentList.Add(fragment);
            fragmentTitleList.Add(title);
        }

        /// <summary>
        /// Drops the most recently added fragment from the page list; on an empty list the index is
        /// -1 and RemoveAt throws.
        /// </summary>
        public void RemoveFragment()
        {
            fragmentList.RemoveAt(fragmentList.Count - 1);
        }

        public override Fragment GetItem(int position)
        {
            return fragmentList[position];
        }

        public override int Count
        {
            get
            {
                return fragmentList.Count;
            }
        }

        /// <summary>
        /// Reporting every page as no longer present makes the pager destroy and rebuild its pages
        /// on each data-set change, so added or removed fragments appear.
        /// </summary>
        public override int GetItemPosition(Java.Lang.Object @object)
        {            
           return PositionNone; // -2
        }

        public override Java.Lang.ICharSequence GetPageTitleFormatted(int position)
        {
            return new Java.Lang.String(fragmentTitleList[position]);
        }
    }
}
