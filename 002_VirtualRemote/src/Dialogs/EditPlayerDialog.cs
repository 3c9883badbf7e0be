/*
 * Edits an existing player. Create packs the player's keypad, score, name and id into the fragment
 * Arguments, and OnCreateView reads them back into the fields. On save, Validate rejects a name or
 * keypad already used by another player in Connection.Instance.Players and shows an error HUD for
 * two seconds. Otherwise the values go to the target fragment through
 * IPlayerListCallback.UpdatePlayer and the dialog closes.
 */
using System;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Views;
using Android.Widget;
using AndroidHUD;
using QX.Client.Shared;

namespace VirtualRemote.Dialogs
{
	class EditPlayerDialog : DialogFragmentBase
	{
		EditText scoreEdit;
		EditText nameEdit;
		EditText keypadEdit;
		Button saveButton;
		Button cancelButton;

        /// <summary>
        /// Id of the player being edited, parsed from Arguments; Validate uses it to leave this
        /// player out of the duplicate checks.
        /// </summary>
        Guid _id;
		
		/// <summary>
		/// The values go into Arguments so the fields can be rebuilt from them; the Guid is stored
		/// as text because Bundle has no Guid type.
		/// </summary>
		public static EditPlayerDialog Create(Player player)
        {
            Bundle argumentsBundle = new Bundle();
            argumentsBundle.PutInt("keypad", player.Keypad);
            argumentsBundle.PutInt("score", player.Score);
			argumentsBundle.PutString("name", player.Name);
			argumentsBundle.PutString("id", player.Id.ToString());
            return new EditPlayerDialog {Arguments = argumentsBundle};
        }

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			try
			{
				View view = inflater.Inflate(Resource.Layout.edit_player, container, false);
				HideTitleBar();
				nameEdit = view.FindViewById<EditText>(Resource.Id.name);
				scoreEdit = view.FindViewById<EditText>(Resource.Id.score);
				keypadEdit = view.FindViewById<EditText>(Resource.Id.keypad);
				saveButton = view.FindViewById<Button>(Resource.Id.saveButton);
				cancelButton = view.FindViewById<Button>(Resource.Id.cancelButton);

				saveButton.Click += (senderAlert, args) =>
				{
					// Unparsable text becomes 0, so a keypad of "x" is checked and saved as keypad
					// 0.
					int.TryParse(scoreEdit.Text, out int score);
					int.TryParse(keypadEdit.Text, out int keypad);

					if (Validate(nameEdit.Text, keypad))
					{
						(TargetFragment as IPlayerListCallback).UpdatePlayer(_id, nameEdit.Text, keypad, score);
						Dismiss();
					}
				};

				cancelButton.Click += (senderAlert, args) =>
				{
					Dismiss();
				};

				int loadScore = Arguments.GetInt("score");
				int loadKeypad = Arguments.GetInt("keypad");
				string loadName = Arguments.GetString("name");
                // A missing or malformed id makes Guid.Parse throw, which lands in the catch and
                // leaves the dialog without a view.
                _id = Guid.Parse(Arguments.GetString("id"));

				// Each handler is attached before its Text is set, so these assignments trigger
				// UpdateUI and the save button reflects the loaded values.
				nameEdit.TextChanged += UpdateUI;
				nameEdit.Text = loadName;
				scoreEdit.TextChanged += UpdateUI;
				scoreEdit.Text = loadScore.ToString();
				keypadEdit.TextChanged += UpdateUI;
				keypadEdit.Text = loadKeypad.ToString();

				return view;
			}
			catch (Exception exc)
			{
				ReportException(exc);
			}

			return null;
		}

		private bool Validate(string name, int newKeypad)
		{
			// A player with a null Name never matches.
			if (Connection.Instance.Players.Any(p => p.Id != _id && string.Equals(p.Name, name, StringComparison.InvariantCultureIgnoreCase)))
			{
				AndHUD.Shared.ShowError(Activity, Resources.GetText(Resource.String.duplicate_player_name), MaskType.Black, TimeSpan.FromSeconds(2));
				return false;

			}
			// Example: if another player already uses keypad 3, choosing 3 here fails; keeping
			// this player's own keypad passes because its Id equals _id.
			if (Connection.Instance.Players.Any(p => p.Id != _id && p.Keypad == newKeypad))
			{
				AndHUD.Shared.ShowError(Activity, Resources.GetText(Resource.String.duplicate_keypad), MaskType.Black, TimeSpan.FromSeconds(2));
				return false;
			}

			return true;
		}

        private void UpdateUI(object sender, TextChangedEventArgs e)
		{
			saveButton.Enabled = !string.IsNullOrWhiteSpace(nameEdit.Text) && !string.IsNullOrWhiteSpace(scoreEdit.Text) && !string.IsNullOrWhiteSpace(keypadEdit.Text);
		}
	}
}
