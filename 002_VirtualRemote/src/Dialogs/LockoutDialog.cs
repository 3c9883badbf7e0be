/*
 * Shows one player's question (name, keypad number and text) and lets the user judge it or start
 * an agree/disagree vote. Create packs the inputs into the fragment arguments, and OnCreateView
 * reads them back. Judging sends Enter for right or Escape for wrong over the shared connection,
 * then closes the dialog. When the connection raises its begin-agree-or-disagree event, both judge
 * buttons are disabled and a one-second timer counts down from the given timeout. At zero the
 * timer re-enables them, and OnDestroy stops any running timer and detaches the event handler.
 */
using System;
using System.Timers;

using Android.OS;
using Android.Views;
using Android.Widget;

using QX.Client.Shared;

using VirtualRemote.Helpers;

namespace VirtualRemote.Dialogs
{
    class LockoutDialog : DialogFragmentBase
    {
        TextView _questionView;
        TextView _titleView;
        TextView _agreeDisagreeButtonText;

        ImageButton _agreeDisagreeButton;
        ImageButton _rightButton;
        ImageButton _wrongButton;

        int _countDown;
        Timer _timer;

        /// <summary>
        /// Keeping the inputs in the arguments Bundle lets Android recreate the fragment with the
        /// same keypad, name and question.
        /// </summary>
        public static LockoutDialog Create(int keypad, string name, string question)
        {
            var args = new Bundle();
            args.PutInt("keypad", keypad);
            args.PutString("name", name);
            args.PutString("question", question);

            return new LockoutDialog { Arguments = args };
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.dialog_lockout_question, container, false);

            _titleView = view.FindViewById<TextView>(Resource.Id.ask_question_player_info);
            _questionView = view.FindViewById<TextView>(Resource.Id.ask_question_text);
            var keypad = Arguments.GetInt("keypad");
            var name = Arguments.GetString("name");
            var question = Arguments.GetString("question");
            // For name "Team A" and keypad 3 the title reads "Team A (#3)".
            _titleView.Text = $"{name} (#{keypad})";
            _questionView.Text = question;

            _rightButton = view.FindViewById<ImageButton>(Resource.Id.thumb_up_btn);
            _wrongButton = view.FindViewById<ImageButton>(Resource.Id.thumb_down_btn);

            _agreeDisagreeButton = view.FindViewById<ImageButton>(Resource.Id.agree_disagree_btn);
            _agreeDisagreeButtonText = view.FindViewById<TextView>(Resource.Id.agree_disagree_btn_text);

            _rightButton.Click += (s, e) =>
            {
                Judge(true);
            };

            _wrongButton.Click += (s, e) =>
            {
                Judge(false);
            };

            _agreeDisagreeButton.Click += (s, e) =>
            {
                StartAgreeDisagree();
            };

            // Removing the handler before adding it keeps a single subscription if OnCreateView
            // runs again on this instance, so each event is handled once.
            Connection.Instance.OnBeginAgreeOrDisagree -= Instance_OnBeginAgreeOrDisagree;
            Connection.Instance.OnBeginAgreeOrDisagree += Instance_OnBeginAgreeOrDisagree;

            return view;
        }

        private void Instance_OnBeginAgreeOrDisagree(int timeout)
        {
            // View changes go through Runner onto the activity's UI thread, because the connection
            // raises its event from its own code path.
            Runner.RunWithLogOnUIThread(Activity, () =>
            {
                _rightButton.Enabled = false;
                _rightButton.Alpha = 0.4f;
                _wrongButton.Enabled = false;
                _wrongButton.Alpha = 0.4f;

                _agreeDisagreeButton.SetImageResource(Resource.Drawable.timer);
                // _countDown holds the seconds left; with a timeout of 10 the label shows 10, then
                // 9 and so on, reaching 0 on the tenth tick.
                _countDown = timeout;
                _agreeDisagreeButtonText.Text = timeout.ToString();
                _agreeDisagreeButtonText.SetTextSize(Android.Util.ComplexUnitType.Sp, 30);

                // A System.Timers.Timer raises Elapsed on a thread-pool thread, which is why
                // Timer_Elapsed hops back to the UI thread.
                _timer = new Timer
                {
                    Interval = 1000
                };

                _timer.Elapsed += Timer_Elapsed;
                _timer.Start();
            });
        }

        private void Timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            Runner.RunWithLogOnUIThread(Activity, () =>
            {
                _countDown--;
                _agreeDisagreeButtonText.Text = _countDown.ToString();

                // At zero the timer is released, the judge buttons return to enabled and full
                // opacity, and the label shows "-" in place of a number.
                if (_countDown == 0)
                {
                    _timer.Stop();
                    _timer.Dispose();
                    _timer = null;
                    _rightButton.Enabled = true;
                    _rightButton.Alpha = 1F;
                    _wrongButton.Enabled = true;
                    _wrongButton.Alpha = 1F;
                    _agreeDisagreeButtonText.Text = "-";
                }
            });
        }

        /// <summary>
        /// Detaching from the shared connection stops the singleton calling into this destroyed
        /// dialog; errors are swallowed so that base.OnDestroy still runs.
        /// </summary>
        public override void OnDestroy()
        {
            try
            {
                if(_timer != null)
                {
                    _timer.Stop();
                    _timer.Dispose();
                    _timer = null;
                }

                Connection.Instance.OnBeginAgreeOrDisagree -= Instance_OnBeginAgreeOrDisagree;
            }
            catch
            {
                // ignore
            }

            base.OnDestroy();
        }

        /// <summary>
        /// When not connected it shows a message and leaves the dialog open. Otherwise it awaits
        /// the key send and dismisses only after the send completes, so a failed send is reported
        /// and the dialog stays.
        /// </summary>
        private async void Judge(bool isRight)
        {
            try
            {
                if (Connection.Instance.State != Protocol.ConnectionState.Connected)
                {
                    ShowInfo(Resources.GetText(Resource.String.general_notConnected));
                    return;
                }

                await Connection.Instance.SendCommand(isRight ? RemoteControlProtocol.RemoteControlKey.Enter : RemoteControlProtocol.RemoteControlKey.Escape);
                Dismiss();
            }
            catch (Exception ex)
            {
                ReportException(ex);
            }
        }

        /// <summary>
        /// The buttons are disabled only after the request completes. The countdown starts
        /// separately, when the connection raises its event, and it re-enables only the judge
        /// buttons.
        /// </summary>
        private async void StartAgreeDisagree()
        {
            try
            {
                await Connection.Instance.StartAgreeDisagree();
                _agreeDisagreeButton.Enabled = false;
                _rightButton.Enabled = false;
                _rightButton.Alpha = 0.4f;
                _wrongButton.Enabled = false;
                _wrongButton.Alpha = 0.4f;
            }
            catch (Exception ex)
            {
                ReportException(ex);
            }
        }
    }
}
