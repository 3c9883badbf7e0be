/*
 * Holds the views of one question row, looked up once when the holder is built so rebinding needs
 * no further lookups. A tap anywhere on the row reports the holder's adapter position to the given
 * listener.
 */
using System;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;

namespace VirtualRemote
{
	public class QuestionViewHolder : RecyclerView.ViewHolder
	{
		public ImageView Thumbnail { get; private set; }
		public ImageView SoundIcon { get; private set; }
		public ImageView VideoIcon { get; private set; }
		public TextView TextViewQuestion { get; private set; }
		public TextView TextViewIndex { get; private set; }
		public TextView TextViewType { get; private set; }
		public TextView TextViewNotes { get; private set; }
		public LinearLayout RootView { get; set; }

		/// <summary>
		/// The position is read when the tap happens, not when the holder is built, so it follows
		/// the row as it is rebound. RecyclerView reports -1 (NO_POSITION) if the holder is not
		/// bound to an item.
		/// </summary>
		public QuestionViewHolder(View itemView, Action<int> listener) : base(itemView)
		{
			TextViewQuestion = itemView.FindViewById<TextView>(Resource.Id.textViewQuestion);
			TextViewIndex = itemView.FindViewById<TextView>(Resource.Id.textViewIndex);
			TextViewType = itemView.FindViewById<TextView>(Resource.Id.textViewType);
			TextViewNotes = itemView.FindViewById<TextView>(Resource.Id.textViewNotes);
			Thumbnail = itemView.FindViewById<ImageView>(Resource.Id.imageViewThumbnail);
			SoundIcon = itemView.FindViewById<ImageView>(Resource.Id.imageViewSoundIcon);
			VideoIcon = itemView.FindViewById<ImageView>(Resource.Id.imageViewVideoIcon);
			RootView = itemView.FindViewById<LinearLayout>(Resource.Id.questionViewRootView);

			//Events
			itemView.Click += (sender, e) => listener(base.AdapterPosition);
		}
	}
}
