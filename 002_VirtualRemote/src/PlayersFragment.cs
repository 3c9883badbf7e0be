/*
 * Lists the players held by the shared connection and lets the user add, edit, pause, resume and
 * delete them. RefreshData asks the connection for the player list and starts a watchdog timer.
 * The list itself arrives through OnPlayersChanged, which stops the watchdog, swaps the adapter's
 * array and clears the spinner. If no list arrives within Globals.RefreshTimeoutMs, the watchdog
 * clears the spinner and shows an error instead. Each change sent to the connection is followed by
 * another RefreshData, so the list shows the result. Tapping a row stores the selection that the
 * toolbar actions then act on.
 */
using Android.Views;
using AndroidX.AppCompat.Widget;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;
using AndroidX.SwipeRefreshLayout.Widget;
using QX.Client.Shared;
using System;
using System.Linq;
using System.Timers;
using VirtualRemote.Dialogs;
using VirtualRemote.Helpers;
using ElapsedEventArgs = System.Timers.ElapsedEventArgs;
using ElapsedEventHandler = System.Timers.ElapsedEventHandler;
using Timer = System.Timers.Timer;
using Toolbar = AndroidX.AppCompat.Widget.Toolbar;

namespace VirtualRemote
{
    class PlayersFragment : FragmentBase, IPlayerListCallback
    {
        PlayerViewAdapter _adapter;
        LinearLayoutManager layoutManager;
        RecyclerView recyclerView;
        /// <summary>
        /// 0-based index of the player chosen in the list; -1 means none, and the per-player
        /// toolbar actions then ask for a selection.
        /// </summary>
        int _selected = -1;
        SwipeRefreshLayout refresher;
        /// <summary>
        /// Times out a player-list request that gets no answer; it is stopped either by the
        /// arriving list or by its own first tick.
        /// </summary>
        Timer _watchDog;
        IMenuItem _resumePlayerMenu;
        IMenuItem _pausePlayerMenu;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Android.OS.Bundle savedInstanceState)
        {

            try
            {
                var view = inflater.Inflate(Resource.Layout.fragment_players, container, false);
                recyclerView = view.FindViewById<RecyclerView>(Resource.Id.recyclerView);

                layoutManager = new LinearLayoutManager(Activity);
                recyclerView.SetLayoutManager(layoutManager);

                // The adapter starts with the connection's current array; later lists replace it
                // in Instance_OnPlayersChanged.
                _adapter = new PlayerViewAdapter(Connection.Instance.Players);
                _adapter.ItemClick += Adapter_ItemClick;
                recyclerView.SetAdapter(_adapter);

                var toolbar = view.FindViewById<Toolbar>(Resource.Id.toolbar);

                toolbar.InflateMenu(Resource.Menu.players);
                toolbar.MenuItemClick += Toolbar_MenuItemClick;
                _resumePlayerMenu = toolbar.Menu.FindItem(Resource.Id.action_resume_player);
                _pausePlayerMenu = toolbar.Menu.FindItem(Resource.Id.action_pause_player);
                // No player is selected yet, so pause is shown by default; Adapter_ItemClick
                // switches these to match the chosen player.
                _resumePlayerMenu.SetVisible(false);
                _pausePlayerMenu.SetVisible(true);

                refresher = view.FindViewById<SwipeRefreshLayout>(Resource.Id.refresher);
                refresher.SetColorSchemeResources(Resource.Color.background);
                refresher.SetProgressBackgroundColorSchemeResource(Resource.Color.white);
                refresher.Refresh += (s, e) =>
                {
                    RefreshData();
                };

                // Subscribes before the first request, so a list that arrives quickly is not
                // missed.
                HookProtocol();

                _watchDog = new Timer();
                _watchDog.Elapsed += _watchDog_Elapsed;
                _watchDog.Interval = Globals.RefreshTimeoutMs;

                RefreshData();

                return view;
            }
            catch (Exception ex)
            {
                ReportException(ex);
                // A failed setup is reported and yields no view.
                return null;
            }
        }

        /// <summary>
        /// Called for a pull-to-refresh, for the refresh menu item, on creation and after every
        /// add, update, enable or delete. async void, so callers continue at once and failures are
        /// shown here as a brief error.
        /// </summary>
        private async void RefreshData()
        {
            try
            {
                await Connection.Instance.SendPlayersAsync();
                // The spinner and watchdog start only after the request was sent; if sending
                // throws, neither runs, and a spinner started by a pull is cleared.
                refresher.Refreshing = true;
                _watchDog.Start();
                _watchDog.Enabled = true;

            }
            catch (Exception ex)
            {
                refresher.Refreshing = false;
                AndroidHUD.AndHUD.Shared.ShowError(Activity, ex.Message, AndroidHUD.MaskType.Black, TimeSpan.FromSeconds(2));
            }
        }

        /// <summary>
        /// System.Timers.Timer raises Elapsed on a thread-pool thread, so the UI work is posted to
        /// the UI thread. By the time it runs the fragment may be destroyed, hence the
        /// _shuttingDown check.
        /// </summary>
        private void _watchDog_Elapsed(object sender, ElapsedEventArgs e)
        {
            Runner.RunWithLogOnUIThread(Activity, () =>
            {
                if (!_shuttingDown)
                {
                    // Stopping here keeps the repeating timer from showing the error again on
                    // later ticks.
                    StopWatchdog();
                    refresher.Refreshing = false;
                    AndroidHUD.AndHUD.Shared.ShowError(Activity, Resources.GetText(Resource.String.there_appears_to_be_no_player_list), AndroidHUD.MaskType.Black, TimeSpan.FromSeconds(2));
                }
            });
        }

        public override void OnDestroy()
        {
            // Set first so that a watchdog tick already queued onto the UI thread does nothing.
            _shuttingDown = true;
            base.OnDestroy();
            UnhookProtocol();
            StopWatchdog();
            // The handler is detached before disposal so that no further tick reaches this
            // fragment.
            _watchDog.Elapsed -= _watchDog_Elapsed;
            _watchDog.Dispose();
        }

        void StopWatchdog()
        {
            // Null until OnCreateView has built the timer.
            if (_watchDog != null)
            {
                _watchDog.Stop();
                _watchDog.Enabled = false;
            }
        }

        bool _shuttingDown = false;

        void HookProtocol()
        {
            Connection.Instance.OnPlayersChanged += Instance_OnPlayersChanged;
        }

        void UnhookProtocol()
        {
            Connection.Instance.OnPlayersChanged -= Instance_OnPlayersChanged;
        }

        /// <summary>
        /// Raised by the connection when a player list arrives; this also cancels the pending
        /// watchdog.
        /// </summary>
        private void Instance_OnPlayersChanged()
        {
            Runner.RunWithLogOnUIThread(Activity, () =>
            {
                try
                {
                    StopWatchdog();
                    _adapter.Players = Connection.Instance.Players;
                    _adapter.NotifyDataSetChanged();
                }
                finally
                {
                    // In finally so that the spinner stops even if the list swap throws.
                    refresher.Refreshing = false;
                }
            });
        }

        private void Toolbar_MenuItemClick(object sender, Toolbar.MenuItemClickEventArgs e)
        {
            try
            {
                // Add and refresh need no selection; every other item works on the selected
                // player.
                if (e.Item.ItemId == Resource.Id.action_add_player)
                {
                    AddPlayer();
                }
                else if (e.Item.ItemId == Resource.Id.action_refresh)
                {
                    RefreshData();
                }
                else
                {
                    if (_selected >= 0)
                    {
                        if (e.Item.ItemId == Resource.Id.action_resume_player)
                        {
                            // The action uses whichever player is now at the stored index in the
                            // adapter's current array.
                            EnablePlayer(_adapter.Players[_selected], true);
                        }
                        else if (e.Item.ItemId == Resource.Id.action_pause_player)
                        {
                            EnablePlayer(_adapter.Players[_selected], false);
                        }
                        else if (e.Item.ItemId == Resource.Id.action_delete_player)
                        {
                            DeletePlayer(_adapter.Players[_selected]);
                        }
                        else if (e.Item.ItemId == Resource.Id.action_edit_player)
                        {
                            EditPlayer(_adapter.Players[_selected]);
                        }
                    }
                    else
                    {
                        ShowInfo(Resource.String.please_select_a_player);
                    }
                }
            }
            catch (Exception ex)
            {
                ReportException(ex);
            }
        }

        void EditPlayer(Player player)
        {
            // The same pattern as AddPlayer: an earlier dialog with this tag is removed, so at
            // most one is shown, and the back stack entry lets Back close it.
            var fm = Activity.SupportFragmentManager;
            FragmentTransaction ft = fm.BeginTransaction();
            var prev = fm.FindFragmentByTag("editplayerdialog");
            if (prev != null)
            {
                ft.Remove(prev);
            }

            ft.AddToBackStack(null);

            var dialog = EditPlayerDialog.Create(player);
            // The dialog gets this fragment as its target with request code 1, so it can reach
            // this fragment when it closes.
            dialog.SetTargetFragment(this, 1);
            dialog.Show(ft, "editplayerdialog");
        }


        /// <summary>
        /// Public entry point that returns at once; the server update and the following refresh run
        /// in DoUpdatePlayer.
        /// </summary>
        public  void UpdatePlayer(Guid id, string name, int keypad, int score)
        {
            DoUpdatePlayer(id, name, keypad, score);
        }

        private async void DoUpdatePlayer(Guid id, string name, int keypad, int score)
        {
            try
            {
                await Connection.Instance.UpdatePlayer(id, name, keypad, score);
                RefreshData();
            }
            catch (Exception ex)
            {
                ReportException(ex);
            }
        }

        void AddPlayer()
        {
            var fm = Activity.SupportFragmentManager;
            FragmentTransaction ft = fm.BeginTransaction();
            var prev = fm.FindFragmentByTag("addplayerdialog");
            if (prev != null)
            {
                ft.Remove(prev);
            }

            ft.AddToBackStack(null);

            var dialog = AddPlayerDialog.Create();
            dialog.SetTargetFragment(this, 1);
            dialog.Show(ft, "addplayerdialog");
        }

        /// <summary>
        /// Returns false, and sends nothing, when the name or keypad number clashes with a listed
        /// player; true only means the request was started.
        /// </summary>
        public bool AddPlayer(string name, int keypad, int score)
        {
            return DoAddPlayer(name, keypad, score);
        }

        private bool DoAddPlayer(string name, int keypad, int score)
        {
            // Names are compared ignoring case, so "Alice" is rejected when "ALICE" exists.
            if (_adapter.Players.Any(p => string.Equals(p.Name, name, StringComparison.OrdinalIgnoreCase)))
            {
                ShowInfo(Resource.String.a_player_with_this_name_already_exists);
                return false;
            }

            // Each keypad number may belong to one player only; adding keypad 7 fails if anyone
            // already has 7.
            if (_adapter.Players.Any(p => p.Keypad == keypad))
            {
                ShowInfo(Resource.String.another_player_has_this_number_on_their_remote);
                return false;
            }

            // Not awaited: failures surface later through ReportException, after true has already
            // been returned.
            AddPlayerAsync(name, keypad, score);
            return true;
        }

        private async void AddPlayerAsync(string name, int keypad, int score)
        {
            try
            {
                await Connection.Instance.AddPlayer(name, keypad, score);
                RefreshData();
            }
            catch (Exception ex)
            {
                ReportException(ex);
            }
        }

        private async void EnablePlayer(Player player, bool enable)
        {
            try
            {
                await Connection.Instance.EnablePlayer(player.Id, enable);
                RefreshData();
            }
            catch (Exception ex)
            {
                ReportException(ex);
            }
        }

        /// <summary>
        /// Confirmation shows the passed player's name, and Yes deletes that same player, even if
        /// the list is refreshed in between.
        /// </summary>
        void DeletePlayer(Player player)
        {
            DialogHelper.Confirm(Activity, Resources.GetString(Resource.String.delete_player),
                string.Format(Resources.GetString(Resource.String.are_you_sure_you_wish_to_delete), player.Name),
                () => DeletePlayer(player.Id));
        }

        /// <summary>
        /// Deletes by id and refreshes; errors from the connection are reported rather than thrown.
        /// </summary>
        private async void DeletePlayer(Guid id)
        {
            try
            {
                await Connection.Instance.DeletePlayer(id);
                RefreshData();
            }
            catch (Exception ex)
            {
                ReportException(ex);
            }
        }

        /// <summary>
        /// Receives the adapter's tap. The adapter keeps its own highlight index; this method keeps
        /// the index that the toolbar actions use.
        /// </summary>
        private void Adapter_ItemClick(object sender, int position)
        {
            if (position >= 0)
            {
                var toolbar = this.View.FindViewById<Toolbar>(Resource.Id.toolbar);
                var player = _adapter.Players[position];
                // The toolbar title shows the selected player's name, or nothing when the name is
                // null.
                toolbar.Title = player.Name ?? "";
                _selected = position;
                // Exactly one of resume and pause is offered: pause for an enabled player, resume
                // for a paused one.
                _resumePlayerMenu.SetVisible(!player.Enabled);
                _pausePlayerMenu.SetVisible(player.Enabled);
            }
        }
    }
}
