using Android.App;
using Android.Media;
using Android.OS;
using Android.Views;
using AndroidX.ViewPager.Widget;
using VirtualRemote.Dialogs;
using VirtualRemote.Helpers;

namespace VirtualRemote
{
	[Activity(Label = "@string/app_name")]
	class RemoteControlActivity : ActivityBase
	{
		/// <summary>
		/// Set by the quiz center, which owns the connection and gets it back when this screen
		/// closes.
		/// </summary>
		bool _keepConnection;

		/// <summary>
		/// A local (Wi-Fi) server gets only the first page; a headless quiz player gets no
		/// minigames page.
		/// </summary>
		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
			SetContentView(Resource.Layout.remotecontrolactivity);
			_keepConnection = Intent.GetBooleanExtra("KEEPCONNECTION", false);

			if (Settings.KeepScreenOn)
			{
				Window.AddFlags(WindowManagerFlags.KeepScreenOn);
			}

			var usage = Connection.Instance.OnLocalServer ? RemoteControlPageAdapter.Usage.JustTheFirstPage
				: Connection.Instance.IsHeadless ? RemoteControlPageAdapter.Usage.FullRemoteControlHeadless
				: RemoteControlPageAdapter.Usage.FullRemoteControl;

			// Set up pager

			var viewPager = FindViewById<ViewPager>(Resource.Id.remotecontrolpager);
			viewPager.OffscreenPageLimit = 2;
			viewPager.Adapter = new RemoteControlPageAdapter(SupportFragmentManager, this, usage);
			viewPager.SetPageTransformer(false, new Helpers.ScaleTransformer());
		}

		/// <summary>
		/// Only a real finish closes the connection, and only when it is this screen's own.
		/// </summary>
		protected override void OnDestroy()
		{
			try
			{
				if (IsFinishing && !_keepConnection)
				{
					if (Connection.Instance.State == QX.Client.Shared.Protocol.ConnectionState.Connected)
						Connection.Instance.UnregisterAndClose();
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
			Connection.Instance.OnClose -= OnClose;
			Connection.Instance.OnClose += OnClose;

			Connection.Instance.OnLockout -= OnLockout;
			Connection.Instance.OnLockout += OnLockout;
		}

		void UnhookProtocol()
		{
			Connection.Instance.OnClose -= OnClose;
			Connection.Instance.OnLockout -= OnLockout;
		}

		void OnClose()
		{
			RunOnUiThread(() => Finish());
		}

		/// <summary>
		/// A contestant locked in: beep when sound is on, then show the judging dialog, replacing
		/// any earlier one.
		/// </summary>
		void OnLockout(int keypad, string name, string question)
		{
			RunOnUiThread(() =>
			{
				if (Settings.PlaySound)
				{
					new ToneGenerator(Stream.Notification, ToneGenerator.MaxVolume).StartTone(Tone.PropBeep, 200);
				}

				var transaction = SupportFragmentManager.BeginTransaction();
				var prev = SupportFragmentManager.FindFragmentByTag("lockoutdialog");
				if (prev != null)
				{
					transaction.Remove(prev);
				}
				transaction.AddToBackStack(null);

				var dialog = LockoutDialog.Create(keypad, name, question);
				dialog.Show(transaction, "lockoutdialog");
			});
		}
	}
}
