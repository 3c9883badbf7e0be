// Stands in for AndroidX.RecyclerView.Widget.RecyclerView and LinearLayoutManager.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Util;
using Android.Views;

namespace AndroidX.RecyclerView.Widget
{
    /// <summary>Each layout pass (after SetAdapter or NotifyDataSetChanged) makes a holder per item, reusing the
    /// ones it has, and binds them all. Everything fits on screen: scrolling changes nothing.</summary>
    public class RecyclerView : ViewGroup
    {
        private readonly List<ViewHolder> _holders = new List<ViewHolder>();
        private Adapter _adapter;

        public RecyclerView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        /// <summary>
        /// Ignored in this stub: items are bound without a layout manager, whereas Android skips
        /// layout until one is set.
        /// </summary>
        public void SetLayoutManager(LayoutManager layout)
        {
        }

        public void SetAdapter(Adapter adapter)
        {
            if (_adapter != null)
            {
                _adapter.Owner = null;
            }
            _holders.ForEach(h => h.AdapterPosition = -1);
            _holders.Clear();
            RemoveAllViews();
            _adapter = adapter;
            if (adapter != null)
            {
                adapter.Owner = this;
            }
            RequestLayout();
        }

        /// <summary>The user taps row n.</summary>
        internal void TapRow(int position) => _holders[position].ItemView.PerformClick();

        internal override void OnLayoutPass()
        {
            int count = _adapter?.ItemCount ?? 0;
            while (_holders.Count > count)
            {
                ViewHolder gone = _holders[_holders.Count - 1];
                gone.AdapterPosition = -1;
                _holders.RemoveAt(_holders.Count - 1);
                RemoveView(gone.ItemView);
            }
            while (_holders.Count < count)
            {
                // The view type is always 0 in this stub; Android passes the value the adapter
                // gives for the position.
                ViewHolder holder = _adapter.OnCreateViewHolder(this, 0);
                _holders.Add(holder);
                AddView(holder.ItemView);
            }
            for (int i = 0; i < count; i++)
            {
                _holders[i].AdapterPosition = i;
                _adapter.OnBindViewHolder(_holders[i], i);
            }
        }

        public abstract class Adapter : Java.Lang.Object
        {
            internal RecyclerView Owner;

            public abstract int ItemCount { get; }

            public abstract ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType);

            public abstract void OnBindViewHolder(ViewHolder holder, int position);

            public void NotifyDataSetChanged()
            {
                Owner?.RequestLayout();
            }
        }

        public abstract class ViewHolder : Java.Lang.Object
        {
            protected ViewHolder(View itemView)
            {
                ItemView = itemView;
            }

            public View ItemView { get; }

            /// <summary>-1 while it shows no item.</summary>
            public int AdapterPosition { get; internal set; } = -1;
        }

        public abstract class LayoutManager : Java.Lang.Object
        {
        }
    }

    public class LinearLayoutManager : RecyclerView.LayoutManager
    {
        public LinearLayoutManager(Context context)
        {
        }

        public void ScrollToPositionWithOffset(int position, int offset)
        {
        }
    }
}
