/*
 * Hosts the quiz center pager and ties the screen's life to the shared connection. Connection
 * events are subscribed while the activity is resumed and dropped on pause, so only the visible
 * screen reacts. A quiz-center close message or a lost connection finishes the activity. When the
 * activity finishes for good, it unregisters and closes a connected connection.
 */
using Android.App;
using Android.Content;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.Fragment.App;
using AndroidX.ViewPager.Widget;
using AndroidHUD;
using VirtualRemote.Helpers;
using Microsoft.AppCenter.Analytics;


namespace VirtualRemote
{
	[Activity(Label = "ValsaNo Quiz Center")]
	class QuizCenterActivity : ActivityBase
	{
		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
			SetContentView(Resource.Layout.quizcenteractivity);

			// Set up pager

			var viewPager = FindViewById<ViewPager>(Resource.Id.quizcenterpager);
			// Keeps two pages on each side of the current one alive, so swiping back does not
			// rebuild their fragments.
			viewPager.OffscreenPageLimit = 2;
			viewPager.Adapter = new QuizCenterPageAdapter(SupportFragmentManager, this);
			viewPager.SetPageTransformer(false, new Helpers.ScaleTransformer());
		}

		/// <summary>
		/// Set once the activity is finishing, so that state changes caused by its own closing are
		/// not read as a dropped connection.
		/// </summary>
		bool _shuttingDown;

		protected override void OnDestroy()
		{
			// Errors are swallowed so that base.OnDestroy still runs.
			try
			{
				Analytics.TrackEvent("Remote session ended for QuizCenter");
				// A destroy caused by a configuration change is not finishing, so the connection
				// is kept in that case.
				if (IsFinishing)
				{
					_shuttingDown = true;
					if (VirtualRemote.Connection.Instance.State == QX.Client.Shared.Protocol.ConnectionState.Connected)
						VirtualRemote.Connection.Instance.UnregisterAndClose();
				}
			}
			catch { }
			base.OnDestroy();
		}

		protected override void OnResume()
		{
			HookProtocol();
			base.OnResume();
		}


		protected override void OnPause()
		{
			UnhookProtocol();
			base.OnPause();
		}

		void HookProtocol()
		{
			// Removing before adding keeps one subscription per handler when OnResume runs more
			// than once.
			Connection.Instance.OnConnectionStateChanged -= OnConnectionStateChanged;
			Connection.Instance.OnConnectionStateChanged += OnConnectionStateChanged;

			Connection.Instance.OnQuizCenterClose -= OnQuizCenterClose;
			Connection.Instance.OnQuizCenterClose += OnQuizCenterClose;

			Connection.Instance.OnShowMessage -= OnShowMessage;
			Connection.Instance.OnShowMessage += OnShowMessage;
		}


		void UnhookProtocol()
		{
			Connection.Instance.OnConnectionStateChanged -= OnConnectionStateChanged;
			Connection.Instance.OnQuizCenterClose -= OnQuizCenterClose;
			Connection.Instance.OnShowMessage -= OnShowMessage;
		}

		void OnShowMessage(CYTEVIO.DataTypes.TextMessage message)
		{
			// Connection events may arrive off the UI thread, so the toast is posted to it.
			RunOnUiThread(() => Toast.MakeText(this, message.Message, ToastLength.Short).Show());
		}

		void OnQuizCenterClose()
		{
			RunOnUiThread(() => Finish());
		}

		/// <summary>
		/// A drop while the connection was opening or connected closes the quiz center; other
		/// transitions are left to other screens.
		/// </summary>
		void OnConnectionStateChanged(QX.Client.Shared.Protocol.ConnectionState oldState, QX.Client.Shared.Protocol.ConnectionState newState)
		{
			// Ignored during shutdown, because the activity's own close can change the state to
			// Lost.
			if (!_shuttingDown)
				if ((oldState == QX.Client.Shared.Protocol.ConnectionState.Opening || oldState == QX.Client.Shared.Protocol.ConnectionState.Connected) && newState == QX.Client.Shared.Protocol.ConnectionState.Lost)
				{
					OnQuizCenterClose();
				}
		}
	}
}
