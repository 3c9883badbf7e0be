/*
 * Binds an array of questions to RecyclerView rows and reports taps. Each row shows the localised
 * slide type, optional text and notes, an index line, media icons and an optional thumbnail
 * decoded from bytes. The row background shows the question's state. Tapping a row stores it as
 * the selection, raises ItemClick and redraws all rows.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using QX.Client.Shared;
using VirtualRemote.Helpers;
using Color = Android.Graphics.Color;

namespace VirtualRemote
{
    class QuestionViewAdapter : RecyclerView.Adapter
    {
        private readonly Context _context;
        /// <summary>
        /// Set only by the constructor; callers read it to map a tapped position to its question.
        /// </summary>
        public Question[] Questions { get; private set; }
        public event EventHandler<int> ItemClick;
        /// <summary>
        /// Index of the tapped row; -1 highlights none.
        /// </summary>
        int _selected = -1;

        public QuestionViewAdapter(Context context, Question[] questions)
        {
            _context = context;
            Questions = questions;
        }

        public override int ItemCount => Questions.Length;
        /// <summary>
        /// Set by nothing; the current question is taken from Question.Current instead.
        /// </summary>
        public int CurrentQuestion { get; set; } = -1;

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var vh = holder as QuestionViewHolder;
            var question = Questions[position];

            vh.TextViewType.Text = LocalisationHelper.LocalisedSlideType(_context, question.Type);

            if (question.HasQuestion)
            {
                vh.TextViewQuestion.Text = question.Text;
                vh.TextViewQuestion.Visibility = ViewStates.Visible;
            }
            else
            {
                vh.TextViewQuestion.Visibility = ViewStates.Gone;
            }
                       
            string text;

            if (question.QuestionIndex.HasValue)
            {
                // With Index 5, QuestionIndex 3 and CorrectAnswer "B", the line reads "5 (Q3) -
                // B"; with neither optional part it is just "5".
                text = $"{question.Index} (Q{question.QuestionIndex.Value})";
            }
            else
            {
                text = $"{question.Index}";
            }

            if (!string.IsNullOrEmpty(question.CorrectAnswer))
            {
                text += " - " + question.CorrectAnswer;
            }

            vh.TextViewIndex.Text = text;


            if (!string.IsNullOrEmpty(question.Notes))
            {
                vh.TextViewNotes.Text = question.Notes;
                vh.TextViewNotes.Visibility = ViewStates.Visible;
            }
            else
            {
                vh.TextViewNotes.Visibility = ViewStates.Gone;
            }

            vh.SoundIcon.Visibility = question.HasSound ? ViewStates.Visible : ViewStates.Gone;
            vh.VideoIcon.Visibility = question.HasVideo ? ViewStates.Visible : ViewStates.Gone;


            // The thumbnail is decoded from its bytes on every bind. An empty or null array hides
            // the image, so a recycled row never shows an earlier question's picture.
            if (question.Thumbnail != null && question.Thumbnail.Length > 0)
            {
                vh.Thumbnail.SetImageBitmap(BitmapFactory.DecodeByteArray(question.Thumbnail, 0, question.Thumbnail.Length));
                vh.Thumbnail.Visibility = ViewStates.Visible;
            }
            else
            {
                vh.Thumbnail.Visibility = ViewStates.Gone;
            }

            var color = Color.White;

            // Precedence: the current question's colour wins over the selection highlight, which
            // wins over the done colour; any other row is white.
            if (question.Current)
            {
                color = ColorTable.CurrentQuestionColor;
            }
            else if (position == _selected)
            {
                color = ColorTable.SelectedBackground;
            }
            else if (question.Done)
            {
                color = ColorTable.QuestionDoneColor;
            }

            vh.RootView.SetBackgroundColor(color);
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            View itemView = LayoutInflater.From(parent.Context).
                        Inflate(Resource.Layout.layout_question, parent, false);

            // Create a ViewHolder to find and hold these view references, and register OnClick
            // with the view holder:
            return new QuestionViewHolder(itemView, OnClick);
        }

        void OnClick(int position)
        {
            _selected = position;
            ItemClick?.Invoke(this, position);
            // All rows are redrawn so that the highlight moves from the old row to the new one.
            NotifyDataSetChanged();
        }
    }
}
