/*
 * Lists server plugins for either the quiz-center or the player side, chosen by Usage, and drives
 * them through the shared Connection. Tapping a row selects it; the toolbar's start and stop items
 * act on that selection, and the two buttons send next or redo. Starting may open a config dialog
 * targeted at this fragment. StartPluginWithConfig then stores the choice and, for quiz-center use
 * with more than one zone, opens a zone dialog. RunInZone starts the plugin with the stored
 * values.
 */
using System;
using AndroidX.RecyclerView.Widget;
using QX.Client.Shared;
using VirtualRemote.Dialogs;

namespace VirtualRemote
{
    class MinigamesFragment : FragmentBase, IPluginConfigCallback, IZoneSelectionCallback
    {
        private PluginsViewAdapter _adapter;
        private AndroidX.AppCompat.Widget.Toolbar _toolbar;
        /// <summary>
        /// Index of the selected row in the adapter's list, -1 until a row is tapped; toolbar
        /// actions require it to be non-negative.
        /// </summary>
        private int _selected = -1;
        /// <summary>
        /// The choice is kept here between StartPluginWithConfig and RunInZone, because the zone
        /// dialog runs in between.
        /// </summary>
        private Guid _selectedId;
        private string _selectedConfig;
        private Guid[] _selectedPlayers;

        private Usage _usage;

        public enum Usage
        {
            QuizCenterPlugins, QuizPlayerPlugins
        };

        /// <summary>
        /// Android recreates fragments through the parameterless constructor. That leaves _usage at
        /// its default, QuizCenterPlugins as the first enum member, until OnCreate restores the
        /// saved value.
        /// </summary>
        public MinigamesFragment() 
        {             
        }

        public MinigamesFragment(Usage usage)
        {
            _usage = usage;
        }

        public override void OnCreate(Android.OS.Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // After recreation the usage comes back from the name saved in OnSaveInstanceState,
            // e.g. "QuizPlayerPlugins" parses to Usage.QuizPlayerPlugins.
            if (savedInstanceState != null)
            {
                var n = savedInstanceState.GetString("usage");
                _usage = (Usage)Enum.Parse(typeof(Usage), n);
            }
        }

        public override void OnSaveInstanceState(Android.OS.Bundle outState)
        {
            base.OnSaveInstanceState(outState);
            outState.PutString("usage", _usage.ToString());
        }

        public override Android.Views.View OnCreateView(Android.Views.LayoutInflater inflater, Android.Views.ViewGroup container, Android.OS.Bundle savedInstanceState)
        {
            try
            {
                var v = inflater.Inflate(Resource.Layout.fragment_plugins, container, false);

                var recyclerView = v.FindViewById<RecyclerView>(Resource.Id.recyclerView);
                LinearLayoutManager layoutManager = new LinearLayoutManager(this.Activity);
                recyclerView.SetLayoutManager(layoutManager);

                // The list binds to whichever plugin array Connection returns for this usage when
                // the view is created.
                if (_usage == Usage.QuizCenterPlugins)
                {
                    _adapter = new PluginsViewAdapter(Connection.Instance.QuizCenterPlugins);
                }
                else
                {
                    _adapter = new PluginsViewAdapter(Connection.Instance.Plugins);
                }
                _adapter.ItemClick += Adapter_ItemClick;
                recyclerView.SetAdapter(_adapter);

                _toolbar = v.FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbar);

                // The config menu supplies the start and stop items handled in
                // Toolbar_MenuItemClick.
                _toolbar.InflateMenu(Resource.Menu.config);
                _toolbar.MenuItemClick += Toolbar_MenuItemClick;

                var btnNext = v.FindViewById<Android.Widget.ImageButton>(Resource.Id.buttonNextQuestion);
                btnNext.Click += NextButton_Click;
                var btnRedo = v.FindViewById<Android.Widget.ImageButton>(Resource.Id.buttonRedoQuestion);
                btnRedo.Click += RedoButton_Click;

                return v;
            }
            catch (Exception exc)
            {
                ReportException(exc);
                // Returning null leaves the fragment without a view after the error has been
                // reported.
                return null;
            }
        }

        private async void RedoButton_Click(object sender, EventArgs e)
        {
            try
            {
                if (_usage == Usage.QuizCenterPlugins)
                {
                    await Connection.Instance.QuizCenterPluginRedo();

                }
                else
                {
                    await Connection.Instance.PluginRedo();
                }
            }
            catch (Exception exc)
            {
                ReportException(exc);
            }
        }

        private async void NextButton_Click(object sender, EventArgs e)
        {
            try
            {
                if (_usage == Usage.QuizCenterPlugins)
                {
                    await Connection.Instance.QuizCenterPluginNext();
                }
                else
                {
                    await Connection.Instance.PluginNext();
                }
            }
            catch (Exception exc)
            {
                ReportException(exc);
            }
        }

        /// <summary>
        /// Start opens the config dialog when the plugin has configs or needs team selection;
        /// otherwise it starts the plugin directly with an empty config and no players. Stop stops
        /// the plugin on the side given by usage. With no selection only a hint toast is shown.
        /// </summary>
        private async void Toolbar_MenuItemClick(object sender, AndroidX.AppCompat.Widget.Toolbar.MenuItemClickEventArgs e)
        {
            if (_selected >= 0)
            {
                try 
                {
                    var game = _adapter.Plugins[_selected];

                    if (e.Item.ItemId == Resource.Id.start)
                    {
                        if (game.Configs.Length > 0 || game.SelectionMode != QX.Client.Shared.Plugin.TeamSelectionMode.None)
                        {
                            this.SelectConfig(game);
                        }
                        else
                        {
                            this.StartPluginWithConfig(game.Id, string.Empty, new Guid[0]);
                        }
                    }

                    if (e.Item.ItemId == Resource.Id.stop)
                    {
                        if (_usage == Usage.QuizCenterPlugins)
                        {
                            await Connection.Instance.QuizCenterStopPlugin(game.Id);
                        }
                        else
                        {
                            await Connection.Instance.StopPlugin(game.Id);
                        }
                    }
                }
                catch (Exception exc)
                {
                    ReportException(exc);
                }
            }
            else
            {
                ShowInfo(this.Resources.GetText(Resource.String.SelectPlugin));
            }
        }

        private void SelectConfig(QX.Client.Shared.Plugin miniGame)
        {
            // Any earlier config dialog is removed in the same transaction so only one shows, and
            // AddToBackStack lets the back key close the new one.
            var fragmentTransaction = this.Activity.SupportFragmentManager.BeginTransaction();

            var fragment = this.Activity.SupportFragmentManager.FindFragmentByTag("selectpluginconfig");
            if (fragment != null)
            {
                fragmentTransaction.Remove(fragment);
            }

            fragmentTransaction.AddToBackStack(null);

            // Player-side plugins get the connection's Players and quiz-center plugins its
            // QuizCenterPlayers, for team selection in the dialog.
            var players = _usage == Usage.QuizPlayerPlugins ? Connection.Instance.Players : Connection.Instance.QuizCenterPlayers;

            var newFragment = SelectPluginConfigDialog.Create(miniGame, players);
            newFragment.SetTargetFragment(this, 1);
            newFragment.Show(fragmentTransaction, "selectpluginconfig");
        }

        /// <summary>
        /// Records the tapped row and shows its name in the toolbar. A -1 position, which
        /// RecyclerView reports for an unbound holder, clears the selection without changing the
        /// title.
        /// </summary>
        private void Adapter_ItemClick(object sender, int position)
        {
            _selected = position;

            if (position >= 0)
            {
                var plugin = _adapter.Plugins[position];
                _toolbar.Title = plugin.Name;
            }
        }

        public void StartPluginWithConfig(Guid id, string config, Guid[] players)
        {
            _selectedId = id;
            _selectedConfig = config;
            _selectedPlayers = players;

            // Zones matter only on the quiz-center side. With e.g. 3 zones, the zone dialog opens
            // and the start waits for RunInZone; with 0 or 1 zone the plugin starts at once with
            // an empty zone.
            if (_usage == Usage.QuizCenterPlugins && Connection.Instance.Zones.Length > 1)
            {
                var fragmentTransaction = this.Activity.SupportFragmentManager.BeginTransaction();

                var fragment = this.Activity.SupportFragmentManager.FindFragmentByTag("selectzonedialog");
                if (fragment != null)
                {
                    fragmentTransaction.Remove(fragment);
                }

                fragmentTransaction.AddToBackStack(null);

                var newFragment = SelectZoneDialog.Create();
                newFragment.SetTargetFragment(this, 1);
                newFragment.Show(fragmentTransaction, "selectzonedialog");
            }
            else
            {
                RunPlugin(id, config, string.Empty, players);
            }
        }

        /// <summary>
        /// Finishes a start held back for the zone dialog, using the id, config and players stored
        /// by StartPluginWithConfig.
        /// </summary>
        public void RunInZone(string zone)
        {
            RunPlugin(_selectedId, _selectedConfig, zone, _selectedPlayers);
        }

        /// <summary>
        /// A zone is sent only for quiz-center plugins; the player-side StartPlugin takes none.
        /// </summary>
        private async void RunPlugin(Guid guid, string config, string zone, Guid[] players)
        {
            try
            {
                if (_usage == Usage.QuizCenterPlugins)
                {
                    await Connection.Instance.QuizCenterStartPlugin(guid, config, zone, players);
                }
                else
                {
                    await Connection.Instance.StartPlugin(guid, config, players);
                }
            }
            catch (Exception exc)
            {
                ReportException(exc);
            }
        }
    }
}
