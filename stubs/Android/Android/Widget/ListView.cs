// Stands in for Android.Widget.AdapterView, ListView, ChoiceMode, IListAdapter and ArrayAdapter.
using System;
using System.Collections;
using System.Collections.Generic;
using Android.Content;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
    public enum ChoiceMode
    {
        None = 0,
        Single = 1,
        Multiple = 2
    }

    public interface IListAdapter
    {
        int Count { get; }

        View GetView(int position, View convertView, ViewGroup parent);
    }

    public class AdapterView : ViewGroup
    {
        public AdapterView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public event EventHandler<ItemClickEventArgs> ItemClick;

        protected void OnItemClick(int position) => ItemClick?.Invoke(this, new ItemClickEventArgs(Children[position], position));

        public class ItemClickEventArgs : EventArgs
        {
            public ItemClickEventArgs(View view, int position)
            {
                View = view;
                Position = position;
            }

            public View View { get; }

            public int Position { get; }
        }
    }

    /// <summary>Its adapter makes the rows on the next layout pass; rows are checked by the choice mode.</summary>
    public class ListView : AdapterView
    {
        private readonly HashSet<int> _checked = new HashSet<int>();
        private IListAdapter _adapter;

        public ListView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public IListAdapter Adapter
        {
            get => _adapter;
            set
            {
                _adapter = value;
                _checked.Clear();
                RemoveAllViews();
                RequestLayout();
            }
        }

        public ChoiceMode ChoiceMode { get; set; }

        public void SetItemChecked(int position, bool value)
        {
            if (ChoiceMode == ChoiceMode.None)
            {
                return;
            }
            if (ChoiceMode == ChoiceMode.Single && value)
            {
                _checked.Clear();
            }
            _ = value ? _checked.Add(position) : _checked.Remove(position);
            ShowChecked();
        }

        /// <summary>The user taps row n: its check changes by the choice mode, then ItemClick.</summary>
        internal void TapItem(int position)
        {
            _ = Children[position];
            SetItemChecked(position, ChoiceMode == ChoiceMode.Single || !_checked.Contains(position));
            OnItemClick(position);
        }

        internal override void OnLayoutPass()
        {
            RemoveAllViews();
            // Every row is made on each pass with no view to reuse, where Android makes only the
            // rows on screen and passes back recycled ones.
            for (int i = 0; _adapter != null && i < _adapter.Count; i++)
            {
                AddView(_adapter.GetView(i, null, this));
            }
            ShowChecked();
        }

        private void ShowChecked()
        {
            for (int i = 0; i < Children.Count; i++)
            {
                if (Children[i] is ICheckable row)
                {
                    row.Checked = _checked.Contains(i);
                }
            }
        }
    }

    public class ArrayAdapter : Java.Lang.Object, IListAdapter
    {
        private readonly Context _context;
        private readonly int _resource;
        private protected readonly IList Items;

        private protected ArrayAdapter(Context context, int resource, IList items)
        {
            _context = context;
            _resource = resource;
            Items = items;
        }

        public int Count => Items.Count;

        /// <summary>By default a row is the resource's layout, a text view showing the item's text.</summary>
        public virtual View GetView(int position, View convertView, ViewGroup parent)
        {
            // convertView is ignored and a new row is inflated each time, where Android's
            // ArrayAdapter reuses it when given.
            var row = (TextView)LayoutInflater.From(_context).Inflate(_resource, parent, false);
            row.Text = Items[position]?.ToString();
            return row;
        }
    }

    public class ArrayAdapter<T> : ArrayAdapter
    {
        public ArrayAdapter(Context context, int textViewResourceId, T[] objects) : base(context, textViewResourceId, objects)
        {
        }

        public T GetItem(int position) => (T)Items[position];
    }
}
