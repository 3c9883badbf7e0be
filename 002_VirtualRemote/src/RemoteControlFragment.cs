/*
 * A remote control keypad that drives the quiz player over the shared connection. Each of its
 * twelve buttons sends one fixed key. The toolbar shows how the remote is connected and offers an
 * exit, which asks for confirmation and then stops the quiz player. Connection state events enable
 * or dim the buttons and update the toolbar title.
 */
using System;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using QX.Client.Shared;
using static QX.Client.Shared.RemoteControlProtocol;
using AndroidX.RecyclerView.Widget;
using AndroidX.Fragment.App;
using AndroidX.AppCompat.Widget;
using VirtualRemote.Helpers;
using Toolbar = AndroidX.AppCompat.Widget.Toolbar;

namespace VirtualRemote
{
	class RemoteControlFragment : FragmentBase
	{
		ImageButton[] _buttons;
		Toolbar _toolbar;

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			try
			{
				var mainView = inflater.Inflate(Resource.Layout.remotecontrolfragment, container, false);

				// The order of this array matters: the Click wiring below refers to the buttons by
				// index, and EnableButtons walks all of them.
				_buttons = new ImageButton[] { mainView.FindViewById<ImageButton>(Resource.Id.buttonFastBack),
				 mainView.FindViewById<ImageButton>(Resource.Id.buttonReload),
				 mainView.FindViewById<ImageButton>(Resource.Id.buttonReplayAudio),
				 mainView.FindViewById<ImageButton>(Resource.Id.buttonAnswer1),
				 mainView.FindViewById<ImageButton>(Resource.Id.buttonAnswer2),
				 mainView.FindViewById<ImageButton>(Resource.Id.buttonShuffle),
				 mainView.FindViewById<ImageButton>(Resource.Id.buttonPlayAudio),
				 mainView.FindViewById<ImageButton>(Resource.Id.buttonStop),
				 mainView.FindViewById<ImageButton>(Resource.Id.buttonPlayPause),
				 mainView.FindViewById<ImageButton>(Resource.Id.buttonSkipBack),
				 mainView.FindViewById<ImageButton>(Resource.Id.buttonSkipForward),
				 mainView.FindViewById<ImageButton>(Resource.Id.buttonSkipForwardMore)};

				_buttons[0].Click += (s, e) => Send(RemoteControlKey.FastBack);
				_buttons[1].Click += (s, e) => Send(RemoteControlKey.RefetchQuestion);
				_buttons[2].Click += (s, e) => Send(RemoteControlKey.PlayCurrentAudio);
				_buttons[3].Click += (s, e) => Send(RemoteControlKey.Choose1);
				_buttons[4].Click += (s, e) => Send(RemoteControlKey.Choose2);
				_buttons[5].Click += (s, e) => Send(RemoteControlKey.Shuffle);
				_buttons[6].Click += (s, e) => Send(RemoteControlKey.PlayAllAudio);
				_buttons[7].Click += (s, e) => Send(RemoteControlKey.Stop);
				_buttons[8].Click += (s, e) => Send(RemoteControlKey.PlayPause);
				_buttons[9].Click += (s, e) => Send(RemoteControlKey.SkipBack);
				_buttons[10].Click += (s, e) => Send(RemoteControlKey.SkipForward10);
				_buttons[11].Click += (s, e) => Send(RemoteControlKey.SkipForward25);

				HookProtocol();
				_toolbar = mainView.FindViewById<Toolbar>(Resource.Id.remoteControl_toolbar);
				_toolbar.InflateMenu(Resource.Menu.remotecontrol);
				_toolbar.MenuItemClick += _toolbar_MenuItemClick;
				// A local-server connection shows "Wi-Fi"; any other connection shows its PIN.
				if (Connection.Instance.OnLocalServer)
					_toolbar.Title = "Wi-Fi";
				else
					_toolbar.Title = "PIN: " + Connection.Instance.Pin;
				return mainView;
			}
			catch (Exception ex)
			{
				ReportException(ex);
				return null;
			}
		}

		private void _toolbar_MenuItemClick(object sender, Toolbar.MenuItemClickEventArgs e)
		{
			try
			{
				// The player is stopped only if the user confirms; StopQuizPlayer is the confirm
				// callback.
				if (e.Item.ItemId == Resource.Id.action_exitquizcenter)
				{
					// Exit the remote control
					DialogHelper.Confirm(Activity, Resources.GetString(Resource.String.remote_askexit), Resources.GetString(Resource.String.remote_askexit_message), StopQuizPlayer);
				}
			}
            catch (Exception ex)
            {
				ReportException(ex);
            }
		}

		/// <summary>
		/// An async void method: exceptions are caught here, because nothing awaits it.
		/// </summary>
		private async void StopQuizPlayer()
		{
            try
            {
				await Connection.Instance.StopQuizPlayer();
            }
            catch (Exception ex)
            {
				ReportException(ex);
            }

		}
	   
		public override void OnDestroy()
		{
			UnhookProtocol();
			base.OnDestroy();
		}

		private void HookProtocol()
		{
			// Unhooked first, so a recreated view leaves one subscription per handler.
			UnhookProtocol();
			Connection.Instance.OnError += ProtocolOnError;
			Connection.Instance.OnSlowConnection += ProtocolOnSlowConnection;
			Connection.Instance.OnConnectionStateChanged += ProtocolOnConnectionStateChanged;
		}

		private void UnhookProtocol()
		{
			Connection.Instance.OnError -= ProtocolOnError;
			Connection.Instance.OnSlowConnection -= ProtocolOnSlowConnection;
			Connection.Instance.OnConnectionStateChanged -= ProtocolOnConnectionStateChanged;
		}

		private void ProtocolOnConnectionStateChanged(Protocol.ConnectionState oldState, Protocol.ConnectionState newState)
		{
			try
			{
				// The event can arrive after the fragment is detached, when there is no Activity
				// to post UI work to.
				if (Activity == null)
					return;

				// Any state other than Connected (for example Opening) disables the buttons and
				// adds the connection-lost text to the title.
				if (newState == Protocol.ConnectionState.Connected)
					Runner.RunWithLogOnUIThread(Activity, () => { EnableButtons(true); _toolbar.Title = "PIN: " + Connection.Instance.Pin; });
				else
				{
					Runner.RunWithLogOnUIThread(Activity, () => { EnableButtons(false); _toolbar.Title = "PIN: " + Connection.Instance.Pin + " - " + Resources.GetText(Resource.String.remote_connectionlost); });
				}
			}
			catch (Exception ex)
			{
				ReportException(ex);
			}
		}

		private void EnableButtons(bool enable)
		{
			foreach (var button in _buttons)
			{
				button.Enabled = enable;
				// Disabled buttons are drawn at half opacity.
				button.Alpha = enable ? 1f : 0.5f;
			}
		}

		private void ProtocolOnSlowConnection()
		{
		}

		private void ProtocolOnError(Exception error)
		{
			// Protocol errors are only logged; nothing is shown to the user.
			LogException(error);
		}
	}
}
