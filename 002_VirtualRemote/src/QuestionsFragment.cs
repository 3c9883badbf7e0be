/*
 * Drives a presentation from the questions held by the shared connection. It lists the questions,
 * sends navigation and display keys through its buttons and jumps to a chosen question from the
 * toolbar. Connection events move the list to the current question, show a
 * correct/incorrect/no-vote summary when a question ends and show the countdown. A toggle button
 * swaps the list for a detail panel, which UpdateDetails fills from whichever question is marked
 * Current.
 */
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using AndroidX.RecyclerView.Widget;
using QX.Client.Shared;
using static QX.Client.Shared.RemoteControlProtocol;
using CYTEVIO.DataTypes;
using System;
using System.Linq;
using VirtualRemote.Helpers;
using Toolbar = AndroidX.AppCompat.Widget.Toolbar;
using Color = Android.Graphics.Color;

namespace VirtualRemote
{
    class QuestionsFragment : FragmentBase
    {
        QuestionViewAdapter _adapter;
        LinearLayoutManager layoutManager;
        /// <summary>
        /// 0-based index of the tapped row; the go-to action sends it as a 1-based question number.
        /// </summary>
        int _selected = -1;
        RecyclerView _recyclerView;
        ImageButton _buttonCurrentQuestion;
        TextView _textViewQuestion;
        TextView _textViewIndex;
        TextView _textViewType;
        TextView _textViewNotes;
        TextView _textViewCountdown;
       
        ListView _answersListView;
        ImageView _thumbnail;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            try
            {
                var view = inflater.Inflate(Resource.Layout.fragment_questions, container, false);
                _recyclerView = view.FindViewById<RecyclerView>(Resource.Id.questionsRecyclerView);

                layoutManager = new LinearLayoutManager(Activity);
                _recyclerView.SetLayoutManager(layoutManager);

                _adapter = new QuestionViewAdapter(Activity, Connection.Instance.Questions);
                _adapter.ItemClick += Adapter_ItemClick;
                _recyclerView.SetAdapter(_adapter);

                var toolbar = view.FindViewById<Toolbar>(Resource.Id.toolbar);

                toolbar.InflateMenu(Resource.Menu.questions);
                toolbar.MenuItemClick += Toolbar_MenuItemClick;

                var nextButton = view.FindViewById<ImageButton>(Resource.Id.buttonNext);
                // Each transport button only sends its remote-control key; any change of question
                // comes back through the connection's events.
                nextButton.Click += (sender, e) => Send(RemoteControlKey.next);

                var previousButton = view.FindViewById<ImageButton>(Resource.Id.buttonPrevious);
                previousButton.Click += (sender, e) => Send(RemoteControlKey.previous);

                var exitQuestionButton = view.FindViewById<ImageButton>(Resource.Id.buttonExitQuestion);
                exitQuestionButton.Click += (sender, e) => Send(RemoteControlKey.exit);

                var black = view.FindViewById<ImageButton>(Resource.Id.buttonBlack);
                black.Click += (sender, e) => Send(RemoteControlKey.blackout);

                var buttonNormal = view.FindViewById<ImageButton>(Resource.Id.buttonNormal);
                buttonNormal.Click += (sender, e) => Send(RemoteControlKey.normalMode);

                _buttonCurrentQuestion = view.FindViewById<ImageButton>(Resource.Id.buttonCurrentQuestion);
                _buttonCurrentQuestion.Click += ButtonCurrentQuestion_Click;

                _textViewQuestion = view.FindViewById<TextView>(Resource.Id.textViewQuestion);
                _textViewQuestion.Text = string.Empty;
                _textViewIndex = view.FindViewById<TextView>(Resource.Id.textViewIndex);
                _textViewIndex.Text = string.Empty; 
                _textViewType = view.FindViewById<TextView>(Resource.Id.textViewType);
                _textViewType.Text = string.Empty; 
                _textViewNotes = view.FindViewById<TextView>(Resource.Id.textViewNotes);
                _textViewNotes.Text = string.Empty;

                _answersListView = view.FindViewById<ListView>(Resource.Id.answerListView);

                _thumbnail = view.FindViewById<ImageView>(Resource.Id.thumbnailView);
                _thumbnail.SetImageBitmap(null);

                _textViewCountdown = view.FindViewById<TextView>(Resource.Id.textViewCountdown);
                _textViewCountdown.Text = string.Empty;

                var answersLayout = view.FindViewById<View>(Resource.Id.answerDetailsLayout);
                // Both answer panels start hidden: the details until the toggle button is pressed,
                // the summary until a question ends with votes.
                answersLayout.Visibility = ViewStates.Gone;

                var summaryLayout = view.FindViewById<View>(Resource.Id.answerSummaryLayout);
                summaryLayout.Visibility = ViewStates.Gone;

                HookProtocol();

                return view;
            }
            catch (Exception ex)
            {
                ReportException(ex);
                return null;
            }
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            UnhookProtocol();
            // The click handler is detached along with the connection events.
            _buttonCurrentQuestion.Click -= ButtonCurrentQuestion_Click;
        }

        void HookProtocol()
        {
            // Unhooked first, so a recreated view leaves one subscription per handler.
            UnhookProtocol();
            Connection.Instance.OnQuestionChanged += Protocol_OnQuestionChanged;
            Connection.Instance.OnEndQuestion += Instance_OnEndQuestion;
            Connection.Instance.OnEndAgreeOrDisagree += Instance_OnEndAgreeOrDisagree;
            Connection.Instance.OnCountdownTick += Instance_OnCountdownTick;
        }

        void UnhookProtocol()
        {
            Connection.Instance.OnEndQuestion -= Instance_OnEndQuestion;
            Connection.Instance.OnQuestionChanged -= Protocol_OnQuestionChanged;
            Connection.Instance.OnEndAgreeOrDisagree -= Instance_OnEndAgreeOrDisagree;
            Connection.Instance.OnCountdownTick -= Instance_OnCountdownTick;
        }

        void Instance_OnCountdownTick(CountdownTick tick)
        {
            Runner.RunWithLogOnUIThread(Activity, () =>
            {
                // The raw milliseconds left are shown, e.g. "15000".
                _textViewCountdown.Text = tick.TimeLeftMs.ToString();
            });
        }

        void Instance_OnEndQuestion(EndQuestionSummary summary)
        {
            ShowSummary(summary.Correct, summary.Incorrect, summary.NoVote);
        }

        /// <summary>
        /// Agree counts fill the correct slot and disagree counts the incorrect slot, so both kinds
        /// of summary share one layout.
        /// </summary>
        void Instance_OnEndAgreeOrDisagree(AgreeDisagreeSummary summary)
        {
            ShowSummary(summary.Agree, summary.Disagree, summary.NoVote);
        }

        private void ShowSummary(int correct, int incorrect, int novote)
        {
            // A summary where every count is zero is not shown.
            if (correct != 0 || incorrect != 0 || novote != 0)
            {
                Runner.RunWithLogOnUIThread(Activity, () =>
                {
                    var layout = View.FindViewById<View>(Resource.Id.answerSummaryLayout);
                    layout.Visibility = ViewStates.Visible;
                    View.FindViewById<TextView>(Resource.Id.textViewCorrect).Text = correct.ToString();
                    View.FindViewById<TextView>(Resource.Id.textViewNoVote).Text = novote.ToString();
                    View.FindViewById<TextView>(Resource.Id.textViewIncorrect).Text = incorrect.ToString();
                    AnimationHelper.SlideUp(layout, 500);
                });
            }
        }

        /// <summary>
        /// question is 1-based; values below 1 skip the list update but still refresh the details.
        /// </summary>
        void Protocol_OnQuestionChanged(int question)
        {
            Runner.RunWithLogOnUIThread(Activity, () =>
            {
                if (question >= 1)
                {
                    _adapter.NotifyDataSetChanged();
                    var offset = _recyclerView.Height / 3;
                    // Question 4 scrolls to row 3, and with a list 900 pixels high that row sits
                    // 300 pixels from the top.
                    layoutManager.ScrollToPositionWithOffset(question - 1, offset);
                    // The previous question's summary slides away and its countdown is cleared.
                    AnimationHelper.SlideDown(View.FindViewById<View>(Resource.Id.answerSummaryLayout), 500);
                    _textViewCountdown.Text = string.Empty;
                }

                UpdateDetails();
            });
        }

        void UpdateDetails()
        {
            var question = Connection.Instance.Questions.FirstOrDefault(q => q.Current);
            // Without a current question the details keep their previous content.
            if (question == null) return;

            _textViewIndex.Text =  question.QuestionIndex.HasValue ? $"{question.Index} (Q{question.QuestionIndex.Value})" : $"{question.Index}";
            _textViewQuestion.Text = question.HasQuestion ? question.Text : string.Empty;
            // The raw Type value is shown here, whereas the list rows use the localised type.
            _textViewType.Text = $"{question.Type}";
            _textViewNotes.Text = question.Notes;

            if (question.Thumbnail != null && question.Thumbnail.Length > 0)
            {
                _thumbnail.SetImageBitmap(BitmapFactory.DecodeByteArray(question.Thumbnail, 0, question.Thumbnail.Length));
                _thumbnail.Visibility = ViewStates.Visible;
            }
            else
            {
                _thumbnail.Visibility = ViewStates.Gone;
            }

            // The answer list is replaced only when there are answers or a correct answer to show;
            // otherwise the previous adapter stays.
            if (question.Answers != null || !string.IsNullOrEmpty(question.CorrectAnswer))
            {
                _answersListView.Adapter = new AnswerViewAdapter(Activity, question);
            }
        }

        private async void Toolbar_MenuItemClick(object sender, Toolbar.MenuItemClickEventArgs e)
        {
            try
            {
                if (e.Item.ItemId == Resource.Id.action_goto_question)
                {
                    if (_selected >= 0)
                    {
                        try
                        {
                            // Selecting row 0 asks for question 1; this matches the subtraction in
                            // Protocol_OnQuestionChanged.
                            await Connection.Instance.GotoQuestion(_selected + 1);
                        }
                        catch (Exception ex)
                        {
                            ReportException(ex);
                        }
                    }
                    else
                    {
                        ShowInfo(Resources.GetText(Resource.String.please_select_a_question_in_the_list));
                    }
                }                
            }
            catch (Exception ex)
            {
                ReportException(ex);
            }
        }

        private void Adapter_ItemClick(object sender, int position)
        {
            if (position >= 0)
            {
                var toolbar = View.FindViewById<Toolbar>(Resource.Id.toolbar);
                var question = _adapter.Questions[position];
                // The title shows the 1-based number and the text, e.g. "3 - " followed by the
                // question text.
                toolbar.Title = $"{position + 1} - {question.Text}";
                _selected = position;
            }
        }

        private void ButtonCurrentQuestion_Click(object sender, EventArgs e)
        {
            var answersLayout = View.FindViewById<View>(Resource.Id.answerDetailsLayout);
            var questionsLayout = View.FindViewById<View>(Resource.Id.questionsLayout);
            var textQuestion = View.FindViewById<TextView>(Resource.Id.textViewCurrentQuestionDetails);

            // The two layouts alternate: when the list is showing, the details are refreshed and
            // shown, and the icon and heading switch with them.
            if (questionsLayout.Visibility == ViewStates.Visible)
            {
                UpdateDetails();

                answersLayout.Visibility = ViewStates.Visible;
                questionsLayout.Visibility = ViewStates.Gone;
                _buttonCurrentQuestion.SetImageResource(Resource.Drawable.whitecardreverse);
                textQuestion.Text = Resources.GetString(Resource.String.question);
            }
            else
            {
                answersLayout.Visibility = ViewStates.Gone;
                questionsLayout.Visibility = ViewStates.Visible;
                _buttonCurrentQuestion.SetImageResource(Resource.Drawable.whitecard);
                textQuestion.Text = Resources.GetString(Resource.String.question_list);
            }
        }
    }
}
