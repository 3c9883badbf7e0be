/*
 * Shows a dialog for entering a new player's name, score and keypad, and hands the values to the
 * target fragment through IPlayerListCallback.AddPlayer. The save button is enabled only while all
 * three fields hold non-blank text, and UpdateUI rechecks this on every edit. On save the dialog
 * closes only when AddPlayer returns true, so the callee can keep it open by refusing the player.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Views;
using Android.Widget;
using AndroidHUD;

namespace VirtualRemote.Dialogs
{
	class AddPlayerDialog : DialogFragmentBase
	{
		EditText scoreEdit;
		EditText nameEdit;
		EditText keypadEdit;
		Button saveButton;
		Button cancelButton;

		public static AddPlayerDialog Create()
		{
			return new AddPlayerDialog();
		}

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			try
			{
				View view = inflater.Inflate(Resource.Layout.add_player, container, false);
				HideTitleBar();

				nameEdit = view.FindViewById<EditText>(Resource.Id.name);
				scoreEdit = view.FindViewById<EditText>(Resource.Id.score);
				keypadEdit = view.FindViewById<EditText>(Resource.Id.keypad);

				saveButton = view.FindViewById<Button>(Resource.Id.saveButton);
				cancelButton = view.FindViewById<Button>(Resource.Id.cancelButton);

				saveButton.Click += (senderAlert, args) =>
				{
					// A score or keypad that does not parse, such as "12a", leaves the value at 0
					// instead of throwing.
					int.TryParse(scoreEdit.Text, out int score);
					int.TryParse(keypadEdit.Text, out int keypad);

					if (Validate(nameEdit.Text, keypad))
					{
						if ((TargetFragment as IPlayerListCallback).AddPlayer(nameEdit.Text, keypad, score))
						{
							Dismiss();
						}
					}
				};

				cancelButton.Click += (senderAlert, args) =>
				{
					Dismiss();
				};

				// Default fields
				nameEdit.TextChanged += UpdateUI;
				scoreEdit.TextChanged += UpdateUI;
				// Setting Text raises TextChanged, so UpdateUI already runs here; the name is
				// still empty, so the save button starts disabled.
				scoreEdit.Text = "0";
				keypadEdit.TextChanged += UpdateUI;
				keypadEdit.Text = "1";

				return view;
			}
			catch (Exception exc)
			{
				ReportException(exc);
			}

			// Reached only after an exception was reported, leaving the dialog with no content
			// view.
			return null;
		}

        private bool Validate(string name, int keypad)
        {
            return true;
        }

        private void UpdateUI(object sender, TextChangedEventArgs e)
		{
			saveButton.Enabled = !string.IsNullOrWhiteSpace(nameEdit.Text) && !string.IsNullOrWhiteSpace(scoreEdit.Text) && !string.IsNullOrWhiteSpace(keypadEdit.Text);
		}
	}
}
