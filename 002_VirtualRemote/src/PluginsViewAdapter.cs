/*
 * RecyclerView adapter showing each plugin's icon, name and description, and highlighting one
 * selected row. A click travels from the view holder's listener to OnClick. OnClick records the
 * row, raises ItemClick for the hosting fragment, and rebinds every row so the old highlight
 * clears and the new one appears.
 */
using System;
using Android.Graphics;
using AndroidX.RecyclerView.Widget;
using VirtualRemote.Helpers;

namespace VirtualRemote
{
    class PluginsViewAdapter : RecyclerView.Adapter
    {
        public QX.Client.Shared.Plugin[] Plugins { get; private set; }
        public event EventHandler<int> ItemClick;
        /// <summary>
        /// Index of the highlighted row, compared with each bound position; -1 means none.
        /// </summary>
        private int _selected = -1;

        public PluginsViewAdapter(QX.Client.Shared.Plugin[] plugins)
        {
            this.Plugins = plugins;
        }

        public override int ItemCount
        {
            get
            {
                return this.Plugins.Length;
            }
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            PluginsViewHolder vh = holder as PluginsViewHolder;
            QX.Client.Shared.Plugin plugin = this.Plugins[position];

            //workaround, some devices seem to not be able to load the vector drawable from Resources
            var icon = Android.Graphics.BitmapFactory.DecodeByteArray(plugin.IconData, 0, plugin.IconData.Length);
            vh.ImageViewIcon.SetImageBitmap(icon);

            vh.TextViewName.Text = plugin.Name;
            vh.TextViewDescription.Text = plugin.Description;

            // The background is set in both branches because views are recycled. A row reused from
            // selected position 2 for position 5 would otherwise keep the highlight.
            if (position == _selected)
            {
                vh.RootView.SetBackgroundColor(ColorTable.SelectedBackground);
            }
            else
            {
                vh.RootView.SetBackgroundColor(Color.White);
            }
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(Android.Views.ViewGroup parent, int viewType)
        {
            Android.Views.View itemView = Android.Views.LayoutInflater.From(parent.Context).
                        Inflate(Resource.Layout.list_item_plugin, parent, false);

            return new PluginsViewHolder(itemView, OnClick);
        }

        /// <summary>
        /// Stores the clicked position before raising ItemClick; a position of -1 clears the
        /// highlight from every row.
        /// </summary>
        private void OnClick(int position)
        {
            _selected = position; 

            this.ItemClick?.Invoke(this, position);

            //refresh to change background color
            base.NotifyDataSetChanged();
        }
    }

    public class PluginsViewHolder : RecyclerView.ViewHolder
    {
        public Android.Widget.ImageView ImageViewIcon { get; private set; }
        public Android.Widget.TextView TextViewName { get; private set; }
        public Android.Widget.TextView TextViewDescription { get; private set; }
        public Android.Widget.LinearLayout RootView { get; private set; }

        public PluginsViewHolder(Android.Views.View itemView, Action<int> listener) : base(itemView)
        {
            ImageViewIcon = itemView.FindViewById<Android.Widget.ImageView>(Resource.Id.plugin_image);
            TextViewName = itemView.FindViewById<Android.Widget.TextView>(Resource.Id.plugin_name);
            TextViewDescription = itemView.FindViewById<Android.Widget.TextView>(Resource.Id.plugin_description);
            RootView = itemView.FindViewById<Android.Widget.LinearLayout>(Resource.Id.root_layout);

            // AdapterPosition is read at click time, so a recycled holder reports the row it
            // currently shows, or -1 when it is not bound.
            itemView.Click += (object sender, EventArgs e) => listener(base.AdapterPosition);
        }
    }
}
