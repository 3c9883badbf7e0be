// Stands in for AndroidX.Fragment.App.FragmentPagerAdapter: a ViewPager's pages as fragments.
using System.Collections.Generic;
using Android.Views;

namespace AndroidX.Fragment.App
{
    public abstract class FragmentPagerAdapter : AndroidX.ViewPager.Widget.PagerAdapter
    {
        private readonly FragmentManager _fragmentManager;
        private readonly List<Fragment> _pages = new List<Fragment>();

        protected FragmentPagerAdapter(FragmentManager fm)
        {
            _fragmentManager = fm;
        }

        public abstract Fragment GetItem(int position);

        internal override View Instantiate(ViewGroup container, int position)
        {
            // This stub calls GetItem for every page, whereas Android first looks for a fragment
            // already added under the page's tag and reuses it.
            Fragment fragment = GetItem(position);
            _fragmentManager.BeginTransaction().Add(container.Id, fragment, $"android:switcher:{container.Id}:{position}").Execute();
            _pages.Add(fragment);
            return fragment.View;
        }

        internal override void SetPrimary(int position, bool primary)
        {
            _pages[position].SetMenuVisibility(primary);
        }
    }
}
