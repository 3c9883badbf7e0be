// Stands in for AndroidX.ViewPager.Widget.ViewPager and PagerAdapter.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Util;
using Android.Views;
using Java.Lang;

namespace AndroidX.ViewPager.Widget
{
    public abstract class PagerAdapter : Java.Lang.Object
    {
        public abstract int Count { get; }

        public virtual ICharSequence GetPageTitleFormatted(int position)
        {
            return null;
        }

        internal abstract View Instantiate(ViewGroup container, int position);

        internal abstract void SetPrimary(int position, bool primary);
    }

    /// <summary>Its first layout pass makes every page, tells the current one it is primary, and transforms each
    /// page's view (position: page - current). Only the current page is on screen.</summary>
    public class ViewPager : ViewGroup
    {
        private readonly List<View> _pages = new List<View>();
        private PagerAdapter _adapter;
        private IPageTransformer _transformer;
        private int _current;

        public ViewPager(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public interface IPageTransformer
        {
            void TransformPage(View page, float position);
        }

        /// <summary>
        /// Stored only: every page is made whatever this value is, while Android keeps just this
        /// many pages on each side of the current one.
        /// </summary>
        public int OffscreenPageLimit { get; set; } = 1;

        public PagerAdapter Adapter
        {
            get => _adapter;
            set
            {
                _adapter = value;
                _pages.Clear();
                RemoveAllViews();
                _current = 0;
                RequestLayout();
            }
        }

        public int CurrentItem
        {
            get => _current;
            set
            {
                int old = _current;
                _current = System.Math.Clamp(value, 0, System.Math.Max(0, (_adapter?.Count ?? 1) - 1));
                if (_pages.Count > 0 && old != _current)
                {
                    _adapter.SetPrimary(old, false);
                    _adapter.SetPrimary(_current, true);
                    Transform();
                }
            }
        }

        internal override IEnumerable<View> ShownChildren =>
            _current < _pages.Count && _pages[_current] != null ? new[] { _pages[_current] } : Array.Empty<View>();

        internal override string ScreenText =>
            _adapter == null ? null : $"page {_current} of {_adapter.Count}" + (_adapter.Count > 0 && _adapter.GetPageTitleFormatted(_current) is ICharSequence title ? $" ({title})" : string.Empty);

        /// <summary>
        /// reverseDrawingOrder is ignored in this stub; Android uses it to set the order in which
        /// pages are drawn.
        /// </summary>
        public void SetPageTransformer(bool reverseDrawingOrder, IPageTransformer transformer)
        {
            _transformer = transformer;
            Transform();
        }

        internal override void OnLayoutPass()
        {
            if (_adapter == null || _pages.Count > 0)
            {
                return;
            }
            for (int i = 0; i < _adapter.Count; i++)
            {
                _pages.Add(_adapter.Instantiate(this, i));
            }
            for (int i = 0; i < _pages.Count; i++)
            {
                if (i != _current)
                {
                    _adapter.SetPrimary(i, false);
                }
            }
            if (_pages.Count > 0)
            {
                _adapter.SetPrimary(_current, true);
            }
            Transform();
        }

        private void Transform()
        {
            for (int i = 0; _transformer != null && i < _pages.Count; i++)
            {
                if (_pages[i] != null)
                {
                    // Positions are whole numbers here, while Android also passes fractions as a
                    // page is dragged.
                    _transformer.TransformPage(_pages[i], i - _current);
                }
            }
        }
    }
}
