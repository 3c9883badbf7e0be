/*
 * Shows a question's answers as list rows, each with the answer text and an icon marking correct
 * answers. The rows come from the question's answers; if it has none, a single correct answer is
 * built from CorrectAnswer, and if that is empty too the list is empty. Row text is taken by
 * position from DisplayableAnswers.
 */
using Android.Content;
using Android.Views;
using Android.Widget;
using QX.Client.Shared;

namespace VirtualRemote
{
	class AnswerViewAdapter : ArrayAdapter<Answer>
	{
		Context _context;
		Question _question;
		string[] _displayableAnswers;

		/// <summary>
		/// The fallback lets a question that has only a CorrectAnswer string still show one row,
		/// marked correct.
		/// </summary>
		public AnswerViewAdapter(Context context, Question question):base(context, Resource.Layout.answerrow, question.Answers.Length > 0 ? question.Answers : (!string.IsNullOrEmpty(question.CorrectAnswer) ? new Answer[] { new Answer { Correct = true, Text = question.CorrectAnswer }} : new Answer[0]))
		{
			_context = context;
			_question = question;
			_displayableAnswers = _question.DisplayableAnswers;
		}

		public override View GetView(int position, View convertView, ViewGroup parent)
		{
			var view= ((LayoutInflater)_context.GetSystemService(Context.LayoutInflaterService)).Inflate(Resource.Layout.answerrow,parent,false);
			view.FindViewById<ImageView>(Resource.Id.imageViewCorrect).Visibility = ShowCorrectIcon(position);
			// The text comes from the displayable strings at the same index, not from the Answer
			// item, so both arrays must line up by position.
			view.FindViewById<TextView>(Resource.Id.textViewAnswer).Text = _displayableAnswers[position];
			return view;
		}

		private ViewStates ShowCorrectIcon(int position)
		{
			// In both choice modes the icon is hidden on every row, whatever each answer's Correct
			// flag says.
			if (_question.CorrectAnswersMode == Question.CorrectAnswersModeEnum.ConditionalChoice || _question.CorrectAnswersMode == Question.CorrectAnswersModeEnum.MultipleChoice)
				return ViewStates.Invisible;
			else if (!GetItem(position).Correct)
				return ViewStates.Invisible;
			else
				return ViewStates.Visible;
		}
	}
}
