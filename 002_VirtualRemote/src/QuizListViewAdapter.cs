/*
 * Binds the quiz files to list rows, showing each file's name and timestamp, with the selected row
 * highlighted. A row tap goes from the holder's listener to OnClick. OnClick records the
 * selection, raises ItemClick with the position and redraws every row, so the highlight moves to
 * the tapped row.
 */
using System;

using Android.Views;

using Android.Widget;
using AndroidX.RecyclerView.Widget;
using Android.Graphics;
using QX.Client.Shared;
using VirtualRemote.Helpers;

namespace VirtualRemote
{
	class QuizListViewAdapter : RecyclerView.Adapter
	{
		public event EventHandler<int> ItemClick;

		public AvailableQuizFile[] QuizFiles { get; set; }

		/// <summary>
		/// Tracks the highlight only; the fragment keeps its own selected index from ItemClick.
		/// </summary>
		int _selected = -1;

		public QuizListViewAdapter(AvailableQuizFile[] quizFiles)
		{
			QuizFiles = quizFiles;
		}

		public override int ItemCount => QuizFiles.Length;

		public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
		{
			var vh = holder as QuizListViewHolder;
			var aqf = QuizFiles[position];
			vh.TextViewName.Text = aqf.Name;
			vh.TextViewTimestamp.Text = aqf.TimeStamp.ToString();

			// Every bind sets a background, so a reused row view never keeps a stale highlight.
			if (position == _selected)
			{
				vh.RootView.SetBackgroundColor(ColorTable.SelectedBackground);
			}
			else
			{
				vh.RootView.SetBackgroundColor(Color.White);
			}
		}

		public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
		{
			View itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.quizcenterquizlistrow, parent, false);

			return new QuizListViewHolder(itemView, OnClick);
		}

		private void OnClick(int position)
		{
			_selected = position;
			ItemClick?.Invoke(this, position);
			// Rebinding every row clears the old highlight and draws the new one.
			this.NotifyDataSetChanged();
		}
	}

	public class QuizListViewHolder : RecyclerView.ViewHolder
	{
		public TextView TextViewName { get; private set; }
		public TextView TextViewTimestamp { get; private set; }
		public RelativeLayout RootView { get; set; }

		/// <summary>
		/// The listener gets the adapter position at tap time, which is -1 if the holder is not
		/// bound.
		/// </summary>
		public QuizListViewHolder(View itemView, Action<int> listener) : base(itemView)
		{
			TextViewName = itemView.FindViewById<TextView>(Resource.Id.quizListViewTextViewName);
			TextViewTimestamp = itemView.FindViewById<TextView>(Resource.Id.quizListViewTextViewTimestamp);
			RootView = itemView.FindViewById<RelativeLayout>(Resource.Id.quizListViewRootView);

			//Events
			itemView.Click += (sender, e) => listener(base.AdapterPosition);
		}
	}
}
