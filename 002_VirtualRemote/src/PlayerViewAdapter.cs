/*
 * Binds an array of players to RecyclerView rows and reports taps on those rows. Each row's holder
 * caches its views and calls back with the tapped row's adapter position. The adapter stores that
 * position as the selection, raises ItemClick with it and redraws every row, so the selected row
 * gets the highlight colour and the others white. Disabled players are drawn greyed out.
 */
using System;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using QX.Client.Shared;
using VirtualRemote.Helpers;
using Color = Android.Graphics.Color;

namespace VirtualRemote
{
    /// <summary>
    /// Holds the views of one player row, looked up once when the layout is inflated rather than on
    /// every bind.
    /// </summary>
    public class PlayerViewHolder : RecyclerView.ViewHolder
    {
        public TextView TextViewName { get; private set; }
        public TextView TextViewScore { get; private set; }
        public TextView TextViewKeypad { get; private set; }
        public TextView TextViewRank { get; private set; }
        public RelativeLayout RootView { get; set; }

        public PlayerViewHolder(View itemView, Action<int> listener) : base(itemView)
        {
            TextViewName = itemView.FindViewById<TextView>(Resource.Id.textViewPlayerName);
            TextViewScore = itemView.FindViewById<TextView>(Resource.Id.textViewPlayerScore);
            TextViewKeypad = itemView.FindViewById<TextView>(Resource.Id.textViewKeypad);
            TextViewRank = itemView.FindViewById<TextView>(Resource.Id.textViewRank);
            RootView = itemView.FindViewById<RelativeLayout>(Resource.Id.player_root);

            // AdapterPosition is read when the tap happens rather than captured here, so a
            // recycled holder reports its current row. It is -1 when the row has no position.
            itemView.Click += (sender, e) => listener(AdapterPosition);
        }
    }

    class PlayerViewAdapter : RecyclerView.Adapter
    {
        public Player[] Players { get; set; }
        public event EventHandler<int> ItemClick;
        /// <summary>
        /// Index of the highlighted row; -1 highlights none.
        /// </summary>
        int _selected = -1;

        public PlayerViewAdapter(Player[] players)
        {
            Players = players;
        }

        public override int ItemCount => Players.Length;

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var vh = holder as PlayerViewHolder;
            var player = Players[position];

            vh.TextViewName.Text = player.Name;
            vh.TextViewScore.Text = player.Score.ToString();
            vh.TextViewKeypad.Text = $"# {player.Keypad}";
            // Rank is the 1-based row position, so row 0 shows "1" and row 2 shows "3". It follows
            // the array order, not the score.
            vh.TextViewRank.Text = $"{position + 1}";
            vh.RootView.SetBackgroundColor(position == _selected ? ColorTable.SelectedBackground : Color.White);
            DrawHelper.SetGreyscale(vh.RootView, !player.Enabled);
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            View itemView = LayoutInflater.From(parent.Context).
                        Inflate(Resource.Layout.layout_player, parent, false);

            // Create a ViewHolder to find and hold these view references, and register OnClick
            // with the view holder:
            return new PlayerViewHolder(itemView, OnClick);
        }

        void OnClick(int position)
        {
            _selected = position;
            ItemClick?.Invoke(this, position);
            // Every row is redrawn, so the old selection loses its highlight and the new one gains
            // it.
            NotifyDataSetChanged();
        }
    }
}
