/*
 * Shows the stored remote-control registrations in a RecyclerView and lets the user add one by
 * scanning a QR code, remove the selected one, or connect with it. The fragment keeps its own
 * selected index, set from the adapter's ItemClick event, and the toolbar actions read the
 * registration at that index. Connecting either starts a Wi-Fi server search or assigns the
 * configured URL to the shared Connection.Instance and registers with the registration's token.
 * The outcome comes back through Connection events hooked in OnCreate and unhooked in OnDestroy,
 * and a successful registration starts RemoteControlActivity or QuizCenterActivity. Each change to
 * the list is written back to Settings.Registrations and handed to the adapter as a fresh array.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidHUD;
using AndroidX.AppCompat.Widget;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;
using QX.Client.Shared;
using Refractored.Fab;
using VirtualRemote.Helpers;
using ZXing;
using ZXing.Mobile;

namespace VirtualRemote
{
  /// <summary>
  /// Holds the name, status and row layout views of one list row and forwards row clicks to the
  /// adapter.
  /// </summary>
  public class RemoteControlListViewHolder : AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder
  {
    public TextView TextViewName { get; private set; }
    public TextView TextViewStatus { get; private set; }
    public RelativeLayout RootView { get; set; }


    public RemoteControlListViewHolder(View itemView, Action<int> listener) : base(itemView)
    {
      this.TextViewName = itemView.FindViewById<TextView>(Resource.Id.textViewName);
      this.TextViewStatus = itemView.FindViewById<TextView>(Resource.Id.textViewStatus);
      this.RootView = itemView.FindViewById<RelativeLayout>(Resource.Id.rowLayout);

      // AdapterPosition is read at click time, so the reported index follows the row's current
      // place in the list; it can be -1 when the row has no bound position, a case the fragment's
      // handler checks.
      itemView.Click += (sender, e) => listener(this.AdapterPosition);
    }
  }


  /// <summary>
  /// Binds the registrations array to rows and keeps its own highlighted row index, separate from
  /// the fragment's _selected.
  /// </summary>
  class RemoteControlListViewAdapter : AndroidX.RecyclerView.Widget.RecyclerView.Adapter
  {
    public event EventHandler<int> ItemClick;

    /// <summary>
    /// -1 means no row is highlighted; any index that matches no row has the same effect.
    /// </summary>
    private int _selected = -1;
    public Helpers.RemoteControlRegistration[] Registrations { get; set; }


    public RemoteControlListViewAdapter(Helpers.RemoteControlRegistration[] registrations)
    {
      this.Registrations = registrations;
    }

    /// <summary>
    /// Registrations must not be null, since the count is read straight from the array.
    /// </summary>
    public override int ItemCount => this.Registrations.Length;

    public override void OnBindViewHolder(AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder holder, int position)
    {
      RemoteControlListViewHolder viewHolder = holder as RemoteControlListViewHolder;

      Helpers.RemoteControlRegistration registration = this.Registrations[position];

      viewHolder.TextViewName.Text = registration.Name;

      // Row views are recycled, so both branches set the status view: an offline row hides it
      // entirely and never shows text left over from an online one.
      if (registration.IsOnline)
      {
        viewHolder.TextViewStatus.Visibility = ViewStates.Visible;
        viewHolder.TextViewStatus.Text = "Online";
        viewHolder.TextViewStatus.SetTextColor(Android.Graphics.Color.DarkGreen);
      }
      else
      {
        viewHolder.TextViewStatus.Visibility = ViewStates.Gone;
      }

      // The background is also set in both branches, because a reused row that was highlighted
      // would otherwise stay highlighted.
      if (position == _selected)
      {
        viewHolder.RootView.SetBackgroundColor(ColorTable.SelectedBackground);
      }
      else
      {
        viewHolder.RootView.SetBackgroundColor(Android.Graphics.Color.White);
      }
    }

    public override AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
    {
      View view = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.layout_remotecontrol_list_entry, parent, false);
      // OnClick is passed as the listener, so every row reports its clicks to this adapter.
      return new RemoteControlListViewHolder(view, OnClick);
    }

    private void OnClick(int position)
    {
      // The highlight is stored before ItemClick fires, and NotifyDataSetChanged then rebinds all
      // rows, which moves the highlight off the previously clicked row.
      _selected = position;
      this.ItemClick?.Invoke(this, position);
      this.NotifyDataSetChanged();
    }

    /// <summary>
    /// Back to no highlighted row, as at the start.
    /// </summary>
    public void ClearSelection()
    {
      // Only the field changes; rows keep their look until the caller triggers a rebind, as
      // DeleteEntry does with NotifyDataSetChanged.
      _selected = -1;
    }
  }


  class RemoteControlListFragment : AndroidFragmentBase
  {
    private AndroidX.RecyclerView.Widget.RecyclerView _recyclerView;
    private LinearLayoutManager _layoutManager;
    private TextView _emptyListTextView;
    private RemoteControlListViewAdapter _adapter;

    /// <summary>
    /// True from a connect attempt until registration succeeds, fails, is cancelled or the
    /// connection closes; while it is set, further connect taps are ignored.
    /// </summary>
    private bool _isConnecting = false;

    /// <summary>
    /// Name of the registration being connected, used to fill the unknown-PIN message.
    /// </summary>
    private string _launchingSessionName = string.Empty;
    /// <summary>
    /// Set when the server registers the remote for the quiz center; while it is true, the
    /// quiz-player registration event does nothing.
    /// </summary>
    private bool _isQuizCenter = false;

    private Vibrator _vibrator;

    private AndroidX.AppCompat.Widget.Toolbar _toolbar;
    /// <summary>
    /// Fragment-side index into _adapter.Registrations used by the toolbar actions; -1 until the
    /// first entry is preselected or a row is clicked.
    /// </summary>
    private int _selected = -1;

    /// <summary>
    /// Keeps RemoteControlActivity from being started again by repeated registration events;
    /// cleared when the session or the connection closes.
    /// </summary>
    private bool _remoteControlStarted = false;

    /// <summary>
    /// Created on the first Wi-Fi connect and reused afterwards, so its events are subscribed only
    /// once.
    /// </summary>
    private WifiConnection _wifiConnection;


    public override void OnCreate(Bundle savedInstanceState)
    {
      base.OnCreate(savedInstanceState);

      _vibrator = (Vibrator)this.Activity.ApplicationContext.GetSystemService(Context.VibratorService);

      // Connection events are hooked here and unhooked in OnDestroy, so they stay subscribed while
      // the view itself is torn down and rebuilt.
      this.HookProtocol();
    }

    public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
    {
      try
      {
        View view = inflater.Inflate(Resource.Layout.layout_remotecontrol_list_evolution, container, false);

        _emptyListTextView = view.FindViewById<TextView>(Resource.Id.emptyListMessageTextView);

        _toolbar = view.FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbar_action);
        _toolbar.InflateMenu(Resource.Menu.remotecontrol_list_menu);
        _toolbar.MenuItemClick += _toolbar_MenuItemClick;

        _recyclerView = view.FindViewById<AndroidX.RecyclerView.Widget.RecyclerView>(Resource.Id.remoteControlRecyclerView);

        _layoutManager = new LinearLayoutManager(this.Activity);
        _recyclerView.SetLayoutManager(_layoutManager);

        FloatingActionButton fab = view.FindViewById<FloatingActionButton>(Resource.Id.fabAdd);
        fab.AttachToRecyclerView(_recyclerView);
        fab.Size = FabSize.Normal;
        fab.Click += Fab_Click;

        // The adapter gets an array copy of the stored list, so later changes must be pushed to it
        // explicitly.
        _adapter = new RemoteControlListViewAdapter(Settings.Registrations.ToArray());
        _adapter.ItemClick += _adapter_ItemClick;
        _recyclerView.SetAdapter(_adapter);

        this.UpdateEmptyListMessage();

        return view;
      }
      catch (Exception exc)
      {
        // Any failure during setup is reported, and no view is returned.
        this.ReportException(exc);
        return null;
      }
    }

    public override void OnViewCreated(View view, Bundle savedInstanceState)
    {
      base.OnViewCreated(view, savedInstanceState);
      // With at least one entry, the first one is preselected for the toolbar actions and its name
      // is shown as the title; the adapter is not told, so no row is highlighted yet.
      if (_adapter.ItemCount > 0)
      {
        _selected = 0;
        Helpers.RemoteControlRegistration selected = _adapter.Registrations[0];
        _toolbar.Title = selected.Name;
      }
    }

    private async void _toolbar_MenuItemClick(object sender, AndroidX.AppCompat.Widget.Toolbar.MenuItemClickEventArgs e)
    {
      // Both toolbar actions read _adapter.Registrations[_selected], so they stop here when no
      // index is set or there is nothing to read.
      if (_selected < 0 || _adapter.Registrations.Length == 0)
      {
        return;
      }

      if (e.Item.ItemId == Resource.Id.toolbar_action_connect)
      {
        if (!_isConnecting)
        {
          try
          {
            _isQuizCenter = false;

            // A server URL of "wifi", in any letter case, switches from a direct connection to a
            // Wi-Fi server search; otherwise the URL is appended to the progress message.
            bool wifiConnection = Settings.ServerUrl.Equals("wifi", StringComparison.InvariantCultureIgnoreCase);

            string message = this.Resources.GetText(wifiConnection ? Resource.String.message_wificonnect : Resource.String.message_connect_to_server);
            if (!wifiConnection)
            {
              message += $" {Settings.ServerUrl}";
            }

            // The HUD stays up until it is dismissed; the callback passed to it clears
            // _isConnecting and dismisses it, so the user can try again after backing out.
            AndHUD.Shared.Show(this.Activity, message, -1, MaskType.Black, null, null, true, () =>
            {
              _isConnecting = false;
              AndHUD.Shared.Dismiss();
            });

            Helpers.RemoteControlRegistration registration = _adapter.Registrations[_selected];
            _launchingSessionName = registration.Name;
            // The flag is set before the connect starts, so a second tap during the await is
            // ignored.
            _isConnecting = true;
            if (wifiConnection)
            {
              if (_wifiConnection == null)
              {
                _wifiConnection = new WifiConnection();
                _wifiConnection.OnServerFound += WifiCon_OnServerFound;
                _wifiConnection.OnShowMessage += _wifiConnection_OnShowMessage;
              }

              // The search only starts here; the connection itself is made in
              // WifiCon_OnServerFound once a server is found.
              _wifiConnection.StartSearch();
            }
            else
            {
              Connection.Instance.Url = Settings.ServerUrl;
              // Success is not handled here; it arrives through OnRegisteredRemote or
              // OnRegisteredRemoteForQuizCenter.
              await Connection.Instance.ConnectAndRegisterRemote(registration.Token, false);
            }
          }
          catch (Exception exc)
          {
            // A failure while starting the connection closes the HUD and clears the flag so the
            // user can retry.
            AndHUD.Shared.Dismiss(this.Activity);
            _isConnecting = false;
            this.ReportException(exc);
          }
        }
      }

      if (e.Item.ItemId == Resource.Id.toolbar_action_remove)
      {
        try
        {
          Helpers.RemoteControlRegistration toRemove = _adapter.Registrations[_selected];

          // Deletion happens only after the user confirms, through DeleteEntry, which reads
          // _selected again at that point.
          DialogHelper.Confirm(this.Activity,
                               this.Resources.GetString(Resource.String.message_confirm_delete) + " " + toRemove.Name,
                               this.Resources.GetString(Resource.String.message_delete),
                               DeleteEntry);
        }
        catch (Exception exc)
        {
          this.ReportException(exc);
        }
      }
    }

    private void _wifiConnection_OnShowMessage(string message)
    {
    }

    /// <summary>
    /// Connects to the URL the Wi-Fi search found, using the token of whichever registration is
    /// selected when the event arrives.
    /// </summary>
    private async void WifiCon_OnServerFound()
    {
      try
      {
        Connection.Instance.Url = _wifiConnection.ConnectServerUrl;
        string token = _adapter.Registrations[_selected].Token;
        await Connection.Instance.ConnectAndRegisterRemote(token, false);
      }
      catch (Exception exc)
      {
        _isConnecting = false;
        this.ReportException(exc);
      }
    }

    private void DeleteEntry()
    {
      try
      {
        Helpers.RemoteControlRegistration entryToRemove = _adapter.Registrations[_selected];
        List<Helpers.RemoteControlRegistration> registrations = Settings.Registrations;
        // The entry is matched by Token in the list read from Settings rather than by object; if
        // nothing matches, the list is written back unchanged.
        Helpers.RemoteControlRegistration entryToRemoveFromTheList = registrations.FirstOrDefault(r => r.Token == entryToRemove.Token);
        if (entryToRemoveFromTheList != null)
        {
          registrations.Remove(entryToRemoveFromTheList);
        }
        Settings.Registrations = registrations;

        // The adapter gets a new array and its highlight is cleared before the rebind, so no row
        // stays highlighted.
        _adapter.Registrations = registrations.ToArray();
        _adapter.ClearSelection();
        _adapter.NotifyDataSetChanged();
        // Selection falls back to 0, unhighlighted as at the start, even when the list is now
        // empty; the toolbar actions still guard on an empty array.
        _selected = 0;
        _toolbar.Title = string.Empty;
        this.UpdateEmptyListMessage();
      }
      catch (Exception exc)
      {
        this.ReportException(exc);
      }
    }

    private void UpdateEmptyListMessage()
    {
      // The message is visible exactly when the adapter has no rows; it is called after every
      // change to the list.
      _emptyListTextView.Visibility = _adapter.ItemCount == 0 ? ViewStates.Visible : ViewStates.Gone;
    }

    public override void OnDestroy()
    {
      base.OnDestroy();
      this.UnhookProtocol();
    }

    private void HookProtocol()
    {
      Connection.Instance.OnRegisteredRemote += Protocol_OnRegisteredRemote;
      Connection.Instance.OnRegisteredRemoteForQuizCenter += Instance_OnRegisteredRemoteForQuizCenter;
      Connection.Instance.OnClose += Protocol_OnClose;
      Connection.Instance.OnQuizCenterClose += Protocol_OnQuizCenterClose;
      Connection.Instance.OnError += Protocol_OnError;
      Connection.Instance.OnUnknownPin += _protocol_OnUnknownPin;
      Connection.Instance.OnConnectionClosed += Protocol_OnConnectionClosed;
    }

    private void UnhookProtocol()
    {
      Connection.Instance.OnRegisteredRemote -= Protocol_OnRegisteredRemote;
      Connection.Instance.OnRegisteredRemoteForQuizCenter -= Instance_OnRegisteredRemoteForQuizCenter;
      Connection.Instance.OnClose -= Protocol_OnClose;
      Connection.Instance.OnQuizCenterClose -= Protocol_OnQuizCenterClose;
      Connection.Instance.OnError -= Protocol_OnError;
      Connection.Instance.OnUnknownPin -= _protocol_OnUnknownPin;
      Connection.Instance.OnConnectionClosed -= Protocol_OnConnectionClosed;
    }

    /// <summary>
    /// Ends the connect attempt and shows the unknown-PIN message for six seconds, with
    /// _launchingSessionName put into the resource's format placeholder.
    /// </summary>
    private void _protocol_OnUnknownPin(string pin)
    {
      Runner.RunWithLogOnUIThread(Activity, () =>
      {
        _isConnecting = false;

        string message = this.GetText(Resource.String.message_unknown_pin);
        message = string.Format(message, _launchingSessionName);

        AndHUD.Shared.ShowError(this.Activity, message, MaskType.Black, TimeSpan.FromSeconds(6), null);
      });
    }

    /// <summary>
    /// A dropped connection resets both flags, so connecting is allowed again and the next
    /// registration can start RemoteControlActivity.
    /// </summary>
    private void Protocol_OnConnectionClosed()
    {
      _remoteControlStarted = false;
      _isConnecting = false;
    }

    /// <summary>
    /// Only the end of a quiz-player session resets _remoteControlStarted; analytics failures are
    /// ignored.
    /// </summary>
    private void Protocol_OnClose()
    {
      try
      {
        _remoteControlStarted = false;
        Microsoft.AppCenter.Analytics.Analytics.TrackEvent("Remote session ended for QuizPlayer");
      }
      catch
      {
      }
    }

    private void Protocol_OnQuizCenterClose()
    {
      try
      {
        Microsoft.AppCenter.Analytics.Analytics.TrackEvent("Remote session ended for QuizCenter");
      }
      catch
      {
      }
    }

    /// <summary>
    /// A protocol error ends the connect attempt and is reported.
    /// </summary>
    private void Protocol_OnError(Exception error)
    {
      _isConnecting = false;
      this.ReportException(error);
    }

    private void Protocol_OnRegisteredRemote()
    {
      // Note: Quiz Center will take care of this by itself.
      if (!_isQuizCenter)
      {
        Runner.RunWithLogOnUIThread(this.Activity, () =>
        {
          try
          {
            _isQuizCenter = false;
            this.EndConnect();

            Microsoft.AppCenter.Analytics.Analytics.TrackEvent("Remote session started for QuizPlayer");

            // Repeated registration events while a session is running do not open a second
            // RemoteControlActivity.
            if (!_remoteControlStarted)
            {
              _remoteControlStarted = true;
              var intent = new Intent(this.Activity, typeof(RemoteControlActivity));
              this.StartActivity(intent);
            }
          }
          catch (Exception exc)
          {
            this.ReportException(exc);
          }
        });
      }
    }

    /// <summary>
    /// Sets _isQuizCenter and starts QuizCenterActivity on each call; the flag turns later
    /// quiz-player registration events into no-ops until the next connect tap clears it.
    /// </summary>
    private void Instance_OnRegisteredRemoteForQuizCenter()
    {
      Runner.RunWithLogOnUIThread(this.Activity, () =>
      {
        try
        {
          _isQuizCenter = true;
          this.EndConnect();

          Microsoft.AppCenter.Analytics.Analytics.TrackEvent("Remote session started for QuizCenter");

          var intent = new Intent(this.Activity, typeof(QuizCenterActivity));
          this.StartActivity(intent);
        }
        catch (Exception exc)
        {
          this.ReportException(exc);
        }
      });
    }

    /// <summary>
    /// Used by both registration handlers to end the connect attempt and close the progress HUD.
    /// </summary>
    private void EndConnect()
    {
      _isConnecting = false;
      AndHUD.Shared.Dismiss(this.Activity);
    }

    private async void Fab_Click(object sender, EventArgs e)
    {
      try
      {
        await this.ScanQR();
      }
      catch (Exception exc)
      {
        this.ReportException(exc);
      }
    }

    private void _adapter_ItemClick(object sender, int position)
    {
      // _selected takes the value even when it is -1, which then blocks the toolbar actions; only
      // a real position changes the title.
      _selected = position;

      if (position >= 0)
      {
        Helpers.RemoteControlRegistration selected = _adapter.Registrations[position];
        _toolbar.Title = selected.Name;
      }
    }

    /// <summary>
    /// Opens the ZXing scanner restricted to QR codes; a null result changes nothing.
    /// </summary>
    private async Task ScanQR()
    {
      // The activity is taken before the await and passed on, so the result handling does not read
      // this.Activity after the scan returns.
      var activity = this.Activity;

      MobileBarcodeScanner.Initialize(this.Activity.Application);
      var scanner = new MobileBarcodeScanner();

      var options = new MobileBarcodeScanningOptions() { PossibleFormats = new List<ZXing.BarcodeFormat>() { ZXing.BarcodeFormat.QR_CODE } };

      ZXing.Result result = await scanner.Scan(options);

      if (result != null)
      {
        this.HandleQRScanResult(activity, result);
      }
    }

    /// <summary>
    /// Parses token and name from the scanned text on the UI thread, then updates an existing
    /// registration or adds a new one, stores the list and refreshes the view.
    /// </summary>
    private void HandleQRScanResult(Activity activity, ZXing.Result result)
    {
      Runner.RunWithLogOnUIThread(activity, () =>
      {
        if (QrCodeParser.Parse(result.Text, out string token, out string name))
        {
          List<Helpers.RemoteControlRegistration> registrations = Settings.Registrations;

          // The server knows the device because the token is stored within it.
          Helpers.RemoteControlRegistration foundInTokens = registrations.FirstOrDefault(r => r.Token == token);
          // Example: with the stored list [("A", t1)], scanning (t1, "B") renames the entry to
          // "B", scanning (t2, "A") gives it token t2, and scanning (t3, "C") appends a second
          // entry.
          if (foundInTokens != null)
          {
            foundInTokens.Name = name;
          }
          else
          {
            // The user may have previously switched off the ability to modify names.
            // So we need to check if there is a device with the same name but another token.
            Helpers.RemoteControlRegistration foundInNames = registrations.FirstOrDefault(r => r.Name == name);
            if (foundInNames != null)
            {
              foundInNames.Token = token;
            }
            else
            {
              registrations.Add(new Helpers.RemoteControlRegistration { Token = token, Name = name });
            }
          }

          // The updated list is written back to Settings, and the adapter gets a new array before
          // the rebind.
          Settings.Registrations = registrations;

          _adapter.Registrations = registrations.ToArray();
          _adapter.NotifyDataSetChanged();
          _recyclerView.RequestLayout();
          _recyclerView.ForceLayout();
          this.UpdateEmptyListMessage();

          try
          {
            // API 26 (Oreo) and later take a VibrationEffect, a 100 ms one-shot at amplitude 100;
            // older versions use the plain 100 ms call, and any vibration failure is ignored.
            if (Build.VERSION.SdkInt >= BuildVersionCodes.O)
            {
              _vibrator?.Vibrate(VibrationEffect.CreateOneShot(100, 100));
            }
            else
            {
              _vibrator?.Vibrate(100);
            }
          }
          catch
          {
          }
        }
        else
        {
          // Text that QrCodeParser rejects leaves the list untouched and shows an error for
          // Globals.ErrorMessageTimeoutMs milliseconds.
          AndHUD.Shared.ShowError(activity, this.Resources.GetText(Resource.String.message_invalid_qr_code), MaskType.Black, TimeSpan.FromMilliseconds(Globals.ErrorMessageTimeoutMs), null);
        }
      });
    }
  }
}
