/*
 * Lets the user pick a plugin configuration and then players, and starts the plugin through the
 * target fragment's IPluginConfigCallback. Create stores the config names, serialised players,
 * plugin id and selection mode in the arguments, and a plugin with no configs starts straight at
 * the player step. The config step is a single-choice list with a none-selected entry at row 0.
 * The run button moves on to the player step when there are players and the mode is not None;
 * otherwise it dismisses and starts the plugin. Item clicks change the chosen config or the player
 * list, and UpdateUI enables run only when something is chosen.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Android.OS;
using Android.Views;
using Android.Widget;

using QX.Client.Shared;
using static QX.Client.Shared.Plugin;

namespace VirtualRemote
{
    interface IPluginConfigCallback
    {
        /// <summary>
        /// config is the chosen config name, or empty when the none-selected entry was chosen;
        /// players holds the ids of the selected players.
        /// </summary>
        void StartPluginWithConfig(Guid id, string config, Guid[] players);
    }
}

namespace VirtualRemote.Dialogs
{
    class SelectPluginConfigDialog : DialogFragmentBase
    {
        Guid _pluginId;
        string[] _configs;
        Player[] _players;

        /// <summary>
        /// Starts as the none-selected string in the config step, or is restored from the arguments
        /// when the dialog reopens at the player step.
        /// </summary>
        string _selectedConfig;

        ListView _listView;
        ArrayAdapter _adapter;
        Button _runButton;
        TeamSelectionMode _selectionMode;
        /// <summary>
        /// Set once the list shows players; it switches what item clicks and UpdateUI act on.
        /// </summary>
        bool _inPlayerSelectionMode;
        View _view;
        TextView _dialogTitle;

        /// <summary>
        /// Filled in the player step; in single-selection mode it holds at most one player.
        /// </summary>
        List<Player> _selectedPlayers = new List<Player>();

        public static SelectPluginConfigDialog Create(QX.Client.Shared.Plugin plugin, Player[] players)
        {
            var args = new Bundle();
            args.PutStringArray("configs", plugin.Configs.Select(c => c.Name).ToArray());
            // Players are stored as bytes from Utils.Serialize and read back with
            // Utils.Deserialize in OnCreateView.
            args.PutByteArray("players", Utils.Serialize(players));
            args.PutString("plugin", plugin.Id.ToString());
            args.PutString("selectionMode", plugin.SelectionMode.ToString());

            // "currentMode" holds the step the dialog is on. The run button updates it, and keeps
            // the chosen config in "selectedConfig", so that a recreated dialog resumes at the
            // player step with that config.
            if(plugin.Configs.Length == 0)
            {
                args.PutString("currentMode", "player");
            }
            else
            {
                args.PutString("currentMode", "config");
            }

            return new SelectPluginConfigDialog { Arguments = args };
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            try
            {
                _view = inflater.Inflate(Resource.Layout.dialog_select_plugin_config, container, false);

                _dialogTitle = _view.FindViewById<TextView>(Resource.Id.select_config_title);

                HideTitleBar();

                _configs = Arguments.GetStringArray("configs");
                _pluginId = Guid.Parse(Arguments.GetString("plugin"));
                _players = Utils.Deserialize<Player[]>(Arguments.GetByteArray("players"));
                _selectedConfig = Arguments.GetString("selectedConfig");
                // The mode is stored as its enum name; if parsing fails, _selectionMode keeps the
                // enum's default value.
                Enum.TryParse(Arguments.GetString("selectionMode"), out _selectionMode);

                _listView = _view.FindViewById<ListView>(Resource.Id.select_config_list);
                _listView.ItemClick += _listView_ItemClick;

                _runButton = _view.FindViewById<Button>(Resource.Id.select_config_run);
                _runButton.Click += (s, e) =>
                {
                    // Select players and selection mode check
                    if(_players.Length != 0 && _selectionMode != TeamSelectionMode.None &&
                        Arguments.GetString("currentMode") != "player")
                    {
                        // With no players, with mode None, or when already on the player step, the
                        // click falls through and starts the plugin instead.
                        Arguments.PutString("currentMode", "player");
                        Arguments.PutString("selectedConfig", _selectedConfig);
                        ShowPlayerList();
                        return;
                    }

                    // Execute plugin
                    Dismiss();

                    var selectedConfig = _selectedConfig;
                    // Row 0 left selected gives the none-selected string, which is sent as an
                    // empty config.
                    if (selectedConfig == Resources.GetString(Resource.String.pluginConfig_noneSelected))
                        selectedConfig = string.Empty;

                    // When the player step was skipped, _selectedPlayers is empty and an empty id
                    // array is sent.
                    StartPlugin(_pluginId, selectedConfig, _selectedPlayers.Select(p => p.Id).ToArray());
                };

                if (_selectionMode != TeamSelectionMode.None)
                {
                    // This label asks the user to go on to selection; ShowPlayerList later
                    // replaces it with the start label.
                    _runButton.Text = Resources.GetString(Resource.String.pluginSelection_doSelectAction);
                }

                // Cancel button
                var cancelButton = _view.FindViewById<Button>(Resource.Id.select_config_cancel);
                cancelButton.Click += (s, e) => Dismiss();

                if (Arguments.GetString("currentMode") == "config")
                {
                    // Select config
                    var configList = new List<string>(_configs);
                    // Prepending the entry shifts _configs, so click positions map straight onto
                    // rows: configs "A","B" become none,"A","B", and tapping row 2 picks "B".
                    // Checking row 0 matches _selectedConfig, so run starts enabled.
                    _selectedConfig = Resources.GetString(Resource.String.pluginConfig_noneSelected);
                    configList.Insert(0, _selectedConfig);
                    _configs = configList.ToArray();

                    _adapter = new ArrayAdapter<string>(_view.Context, Android.Resource.Layout.SimpleListItemChecked, _configs);
                    _listView.Adapter = _adapter;
                    _listView.ChoiceMode = ChoiceMode.Single;
                    _listView.SetItemChecked(0, true);
                }
                else
                {
                    // Select players
                    ShowPlayerList();
                }

                UpdateUI();

                return _view;
            }
            catch(Exception ex)
            {
                ReportException(ex);
            }
            // After a reported setup error no view is returned.
            return null;
        }

        private void ShowPlayerList()
        {
            _inPlayerSelectionMode = true; 

            // Names are listed in _players order, so a clicked position indexes _players directly.
            _adapter = new ArrayAdapter<string>(_view.Context, Android.Resource.Layout.SimpleListItemChecked,  _players.Select(p => p.Name).ToArray());
            _listView.Adapter = _adapter;
            _listView.RefreshDrawableState();
            _listView.ChoiceMode = _selectionMode == TeamSelectionMode.OnlySingleSelection ?
                ChoiceMode.Single : ChoiceMode.Multiple;
            // UpdateUI below disables run until at least one player is chosen.
            _runButton.Text = GetString(Resource.String.pluginSelection_startPlugin);
            _dialogTitle.Text = GetString(Resource.String.pluginSelection_selectPlayers);

            UpdateUI();
        }

        private void StartPlugin(Guid id, string config, Guid[] players)
        {
            try
            {
                // The target fragment set by the caller must implement IPluginConfigCallback;
                // otherwise the call fails and is reported.
                var callback = TargetFragment as IPluginConfigCallback;
                callback.StartPluginWithConfig(id, config, players);
            }
            catch (Exception ex)
            {
                ReportException(ex);
            }
        }

        private void _listView_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            if (_inPlayerSelectionMode)
            {
                var player = _players[e.Position];
                // Each tap toggles the player, so a second tap removes the player. In
                // single-choice mode a tap selects just that player, as the checked row shows.
                if (_selectedPlayers.Contains(player) && _selectionMode != TeamSelectionMode.OnlySingleSelection)
                {
                    _selectedPlayers.Remove(player);
                }
                else
                {
                    if (_selectionMode == TeamSelectionMode.OnlySingleSelection)
                        _selectedPlayers.Clear();
                    _selectedPlayers.Add(_players[e.Position]);
                }
            }
            else
            {
                // The position includes the prepended none-selected entry, matching the rebuilt
                // _configs.
                _selectedConfig = _configs[e.Position];
            }

            UpdateUI();
        }

        private void UpdateUI()
        {
            if (_inPlayerSelectionMode)
            {
                // For example, tapping two players and then tapping both again leaves the count at
                // 0, which disables run.
                _runButton.Enabled = _selectedPlayers.Count > 0;
            }
            else
            {
                // The none-selected string is not empty, so run stays enabled while row 0 is
                // chosen.
                _runButton.Enabled = !string.IsNullOrEmpty(_selectedConfig);
            }
        }
    }
}
