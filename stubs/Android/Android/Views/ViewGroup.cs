// Stands in for Android.Views.ViewGroup: a view holding child views.
using System.Collections.Generic;
using Android.Content;
using Android.Util;

namespace Android.Views
{
    public class ViewGroup : View
    {
        private readonly List<View> _children = new List<View>();

        public ViewGroup(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        internal IReadOnlyList<View> Children => _children;

        /// <summary>The children on screen (a pager shows only its current page).</summary>
        internal virtual IEnumerable<View> ShownChildren => _children;

        public void AddView(View child)
        {
            // A child that already has a parent is moved here; Android throws
            // IllegalStateException instead.
            child.ParentGroup?.RemoveView(child);
            _children.Add(child);
            child.ParentGroup = this;
        }

        public void RemoveView(View child)
        {
            if (_children.Remove(child))
            {
                child.ParentGroup = null;
            }
        }

        public void RemoveAllViews()
        {
            _children.ForEach(c => c.ParentGroup = null);
            _children.Clear();
        }

        internal override View FindViewTraversal(int id)
        {
            View found = base.FindViewTraversal(id);
            for (int i = 0; found == null && i < _children.Count; i++)
            {
                found = _children[i].FindViewTraversal(id);
            }
            return found;
        }
    }
}
