/*
 * Offers up to four zone buttons from the connection's zone list. A tap dismisses the dialog and
 * passes that zone's name to the target fragment's IZoneSelectionCallback. The first two buttons
 * are filled from zones[0] and zones[1], and buttons three and four are disabled when the list has
 * fewer entries. A setup exception is reported and no view is returned.
 */
using System;

using Android.OS;
using Android.Views;
using Android.Widget;

using QX.Client.Shared;

namespace VirtualRemote
{
    interface IZoneSelectionCallback
    {
        void RunInZone(string zone);
    }
}

namespace VirtualRemote.Dialogs
{
    class SelectZoneDialog : DialogFragmentBase
    {
        public static SelectZoneDialog Create()
        {
            return new SelectZoneDialog();
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            try
            {
                View view = inflater.Inflate(Resource.Layout.dialog_select_zone, container, false);

                // At least two zones are expected; with fewer, indexing throws and the catch below
                // reports it.
                var zones = Connection.Instance.Zones;

                var zone1Button = view.FindViewById<Button>(Resource.Id.select_zone_zone1);
                zone1Button.Text = zones[0];
                zone1Button.Click += (s, e) => RunInZone(zones[0]);

                var zone2Button = view.FindViewById<Button>(Resource.Id.select_zone_zone2);
                zone2Button.Text = zones[1];
                zone2Button.Click += (s, e) => RunInZone(zones[1]);

                var zone3Button = view.FindViewById<Button>(Resource.Id.select_zone_zone3);
                if (zones.Length > 2)
                {
                    zone3Button.Text = zones[2];
                    zone3Button.Click += (s, e) => RunInZone(zones[2]);
                }
                else
                {                    
                    // A disabled button keeps its layout text and gets no click handler.
                    zone3Button.Enabled = false;
                }

                var zone4Button = view.FindViewById<Button>(Resource.Id.select_zone_zone4);
                if (zones.Length > 3)
                {
                    zone4Button.Text = zones[3];
                    zone4Button.Click += (s, e) => RunInZone(zones[3]);
                }
                else
                {
                    zone4Button.Enabled = false;                    
                }

                // Cancel button
                var cancelButton = view.FindViewById<Button>(Resource.Id.select_config_cancel);
                cancelButton.Click += (s, e) => Dismiss();

                return view;
            }
            catch (Exception ex)
            {
                ReportException(ex);
                return null;
            }
        }

        /// <summary>
        /// The callback is read before Dismiss and called after it, so the dialog closes before the
        /// zone run starts.
        /// </summary>
        private void RunInZone(string zone)
        {
            var callback = TargetFragment as IZoneSelectionCallback;
            Dismiss();
            callback.RunInZone(zone);
        }
    }
}
