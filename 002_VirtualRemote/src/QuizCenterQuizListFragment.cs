/*
 * Lists the quiz files the connection offers and launches the selected one. Tapping a row records
 * the selection and shows its name in the toolbar. The run action then either opens a zone dialog
 * (when there is more than one zone) or launches straight away. A launch shows a progress HUD,
 * starts a watchdog timer, raises _launchingQuiz and sends the run request. When the player
 * reports it is running, the watchdog stops and the remote registers. When registration is
 * confirmed, the remote control activity starts. If the watchdog fires first, the launch is
 * abandoned and a timeout error is shown.
 */
using System;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using AndroidX.Fragment.App;
using QX.Client.Shared;
using CYTEVIO.DataTypes;
using AndroidHUD;
using System.Timers;
using VirtualRemote.Helpers;
using AndroidX.AppCompat.Widget;
using VirtualRemote.Dialogs;
using Toolbar = AndroidX.AppCompat.Widget.Toolbar;

namespace VirtualRemote
{
    class QuizCenterQuizListFragment : FragmentBase, IZoneSelectionCallback

	{
		RecyclerView _recyclerView;
		RecyclerView.LayoutManager _layoutManager;
		QuizListViewAdapter _adapter;
		Timer _watchDog;
		/// <summary>
		/// Set when the run action is tapped and read later by LaunchSelectedQuiz, which may come
		/// after the zone dialog.
		/// </summary>
		string _launchingQuizPath;
		/// <summary>
		/// -1 means no row is selected; the toolbar action does nothing until a row is tapped.
		/// </summary>
		int _selected = -1;
		Toolbar _toolbar;
		/// <summary>
		/// Gates the protocol handlers, so running or registered events react only while a launch
		/// started here is pending.
		/// </summary>
		bool _launchingQuiz;

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			try
			{
				var root = inflater.Inflate(Resource.Layout.quizcenterquizlistfragment, container, false);

				_recyclerView = root.FindViewById<RecyclerView>(Resource.Id.quizCenterQuizListRecyclerView);
				_layoutManager = new LinearLayoutManager(Activity);
				_recyclerView.SetLayoutManager(_layoutManager);

				_toolbar = root.FindViewById<Toolbar>(Resource.Id.quizcenter_quizlisttoolbar);
				_toolbar.InflateMenu(Resource.Menu.quizcenterlist);
				_toolbar.MenuItemClick += Toolbar_MenuItemClick;

				// The adapter takes the list of available files as it stands when the view is
				// created.
				_adapter = new QuizListViewAdapter(Connection.Instance.AvailableQuizFiles);
				_adapter.ItemClick += _adapter_ItemClick;

				_watchDog = new Timer();
				_watchDog.Elapsed += _watchDog_Elapsed;
				_watchDog.Interval = Globals.RunQuizTimeoutMs;

				_recyclerView.SetAdapter(_adapter);
				HookProtocol();
				return root;
			}
			catch (Exception ex)
			{
				ReportException(ex);
				// Errors are reported, and no view is returned.
				return null;
			}
		}

		private void Toolbar_MenuItemClick(object sender, Toolbar.MenuItemClickEventArgs e)
		{
			// Requires both a selected row and a non-empty list before the selection is used as an
			// index.
			if (_selected >= 0 && _adapter.QuizFiles.Length > 0)
			{
				try
				{
					// which button
					var qzf = _adapter.QuizFiles[_selected];
					if (e.Item.ItemId == Resource.Id.action_quizlist_runquiz)
					{
						// run quiz
						_launchingQuizPath = qzf.Path;
						// With a single zone, the default empty zone is used.
						if (Connection.Instance.Zones.Length > 1)
						{
							// let user select
							SelectZone();
						}
						else
						{
							LaunchSelectedQuiz();
						}
					}
				}
				catch (Exception ex)
				{
					ReportException(ex);
				}
			}
		}

		/// <summary>
		/// System.Timers.Timer raises Elapsed on a thread-pool thread. The flag is cleared at once
		/// so that late player or registration events are ignored, and the UI work is marshalled to
		/// the UI thread.
		/// </summary>
		private void _watchDog_Elapsed(object sender, ElapsedEventArgs e)
		{
			_launchingQuiz = false;
			Runner.RunWithLogOnUIThread(Activity, () =>
			{
				StopWatchdog();
				AndHUD.Shared.ShowError(Activity, Resources.GetText(Resource.String.quizlist_timeout), MaskType.Black, TimeSpan.FromMilliseconds(Globals.ErrorMessageTimeoutMs));
			});
		}

		private void StopWatchdog()
		{
			if (_watchDog != null)
			{
				_watchDog.Stop();
				_watchDog.Enabled = false;
			}
		}

		private void _adapter_ItemClick(object sender, int position)
		{
			// A -1 position from the holder is stored as-is, which disables the run action; the
			// title changes only for a real row.
			_selected = position;
			if (position >= 0)
			{
				var qzf = _adapter.QuizFiles[position];
				_toolbar.Title = qzf.Name;
			}
		}

		void SelectZone()
		{
			var transaction = Activity.SupportFragmentManager.BeginTransaction();

			// Any earlier zone dialog is removed first, so at most one is shown under the tag.
			AndroidX.Fragment.App.Fragment prev = Activity.SupportFragmentManager.FindFragmentByTag("selectzonedialog");
			if (prev != null)
			{
				transaction.Remove(prev);
			}
			// Adding to the back stack lets Back dismiss the dialog.
			transaction.AddToBackStack(null);

			var dialog = SelectZoneDialog.Create();
			dialog.SetTargetFragment(this, 1);
			dialog.Show(transaction, "selectzonedialog");
		}

		/// <summary>
		/// An empty zone is passed when the user was not asked to choose one.
		/// </summary>
		async void LaunchSelectedQuiz(string zone="")
		{
			try
			{
				// Any HUD still showing is dismissed before the launching HUD appears.
				AndHUD.Shared.Dismiss();
				AndHUD.Shared.Show(Activity, Resources.GetText(Resource.String.quizlist_launching), -1, MaskType.Black);

				// make sure only respond to our session
				_watchDog.Start();
				_watchDog.Enabled = true;
				_launchingQuiz = true;
				await Connection.Instance.QuizCenterRunQuiz(_launchingQuizPath, zone);
			}
			catch (Exception ex)
			{
				ReportException(ex);
			}
		}

		/// <summary>
		/// The timer is stopped so that it cannot fire after the fragment is gone.
		/// </summary>
		public override void OnDestroy()
		{
			UnhookProtocol();
			StopWatchdog();
			base.OnDestroy();
		}

		private void HookProtocol()
		{
			Connection.Instance.OnQuizPlayerRunning += Protocol_OnQuizPlayerRunning;
			Connection.Instance.OnRegisteredRemote += Protocol_OnRegisteredRemote;
		}

		private void UnhookProtocol()
		{
			Connection.Instance.OnQuizPlayerRunning -= Protocol_OnQuizPlayerRunning;
			Connection.Instance.OnRegisteredRemote -= Protocol_OnRegisteredRemote;
		}

		/// <summary>
		/// The flag stays raised after this step; the launch completes only when OnRegisteredRemote
		/// arrives.
		/// </summary>
		private async void Protocol_OnQuizPlayerRunning()
		{
			// player is running, register to it and display deck
			if (_launchingQuiz)
			{
				try
				{
					// The player answered in time, so the timeout must not fire during
					// registration.
					StopWatchdog();
					Runner.RunWithLogOnUIThread(Activity, () => { AndHUD.Shared.Dismiss(); });
					await Connection.Instance.RegisterRemoteOnExistingConnection();
				}
				catch (Exception ex)
				{
					ReportException(ex);
				}
			}
		}

		private void Protocol_OnRegisteredRemote()
		{
			if (_launchingQuiz)
			{
				// Cleared before the UI work, so a repeated registration event starts the remote
				// control activity only once.
				_launchingQuiz = false;
				Runner.RunWithLogOnUIThread(Activity, () =>
				{
					try
					{
						AndHUD.Shared.Dismiss();
						Intent intent = new Intent(Activity, typeof(RemoteControlActivity));
						// Tells the remote control activity to reuse the current connection.
						intent.PutExtra("KEEPCONNECTION", true);
						StartActivity(intent);

					}
					catch (Exception ex)
					{
						ReportException(ex);
					}
				});
			}
		}

		#region IZoneSelectionCallback

		/// <summary>
		/// Called with the zone chosen in the zone dialog; launches the file whose path was stored
		/// when Run was tapped.
		/// </summary>
		public void RunInZone(string zone)
		{
			LaunchSelectedQuiz(zone);
		}

		#endregion
	}
}
