/*
 * Shows twelve sound-pad buttons that play jingles from Connection.Instance.SoundPadJingles.
 * OnCreateView labels and enables the first buttons with the jingle names in node order, and
 * leaves the rest disabled and blank. A button's position in _buttons is the index of the node it
 * plays in _jingleNodes. After layout, the enabled buttons get a radial gradient sized from their
 * measured width. The first time the menu becomes visible with no enabled button, a no-jingles
 * toast appears.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidHUD;
using QX.Client.Shared;
using CYTEVIO.DataTypes;
using VirtualRemote.Extensions;
using VirtualRemote.Helpers;
using Fragment = AndroidX.Fragment.App.Fragment;

namespace VirtualRemote
{
    class SoundPadFragment : FragmentBase
    {
        /// <summary>
        /// Set the first time the menu becomes visible, so the toast check runs at most once per
        /// fragment instance.
        /// </summary>
        bool _toastShown;

        List<Button> _buttons = new List<Button>();
        /// <summary>
        /// Kept parallel to _buttons: node i is played by button i.
        /// </summary>
        List<JingleNode> _jingleNodes = new List<JingleNode>();

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.sound_pad, container, false);
            // A recreated view brings new buttons, so the old view's buttons are dropped first.
            _buttons.Clear();
            _buttons.Add(view.FindViewById<Button>(Resource.Id.button1));
            _buttons.Add(view.FindViewById<Button>(Resource.Id.button2));
            _buttons.Add(view.FindViewById<Button>(Resource.Id.button3));
            _buttons.Add(view.FindViewById<Button>(Resource.Id.button4));
            _buttons.Add(view.FindViewById<Button>(Resource.Id.button5));
            _buttons.Add(view.FindViewById<Button>(Resource.Id.button6));
            _buttons.Add(view.FindViewById<Button>(Resource.Id.button7));
            _buttons.Add(view.FindViewById<Button>(Resource.Id.button8));
            _buttons.Add(view.FindViewById<Button>(Resource.Id.button9));
            _buttons.Add(view.FindViewById<Button>(Resource.Id.button10));
            _buttons.Add(view.FindViewById<Button>(Resource.Id.button11));
			_buttons.Add(view.FindViewById<Button>(Resource.Id.button12));
			_buttons.ForEach(button =>
			{
				button.Enabled = false;
				button.Text = string.Empty;
			});

			if(Connection.Instance.SoundPadJingles != null && Connection.Instance.SoundPadJingles.Nodes != null)
            {
                _jingleNodes = Connection.Instance.SoundPadJingles.Nodes.ToList();

                // With 15 nodes only the first 12 get buttons; with 5 nodes, buttons 6 to 12 stay
                // disabled.
                for(int i = 0; i < _jingleNodes.Count; i++)
                {
                    if(i >= _buttons.Count)
                    {
                        break;
                    }
                    _buttons[i].Text = _jingleNodes[i].Name;
                    _buttons[i].Enabled = true;
                }
            }
			_buttons.ForEach(button =>
			{
				// Removing before adding leaves exactly one subscription even if the same button
				// is wired again.
				button.Click -= OnButton_Click;
				button.Click += OnButton_Click;
			});

			// Posting waits until the view is laid out, so MeasuredWidth is set when the gradient
			// radius is taken from it.
			view.Post(() =>
			{
				_buttons.Where(button => button.Enabled).ToList().ForEach(button => SetRadialGradient(button));
			});

			return view;
        }

        public override void SetMenuVisibility(bool menuVisible)
        {
            base.SetMenuVisibility(menuVisible);

            if(menuVisible)
            {
                if (!_toastShown)
                {
                    _toastShown = true;

                    if (_buttons.All(b => !b.Enabled))
                    {
                        // The toast appears one second after the menu becomes visible and stays
                        // for eight seconds.
                        View.PostDelayed(() =>
                        {
                            AndHUD.Shared.ShowToast(Activity, Resources.GetString(Resource.String.no_jingles), MaskType.None, TimeSpan.FromMilliseconds(8000), true);

                        }, 1000);
                    }
                }
            }
        }

		public override void OnDestroy()
		{
			base.OnDestroy();
			_buttons.ForEach(button => button.Click -= OnButton_Click);
		}

        async void OnButton_Click(object sender, System.EventArgs e)
        {
            Button button = sender as Button;
            if(button == null || !_buttons.Contains(button))
            {
                return;
            }

            // Only the first _jingleNodes.Count buttons are enabled, so this index points at the
            // node whose name the button shows.
            int index = _buttons.IndexOf(button);

            try
            {
                AnimationHelper.ButtonPress(button, 100, 0.9f);
                await Connection.Instance.PlayJingle(_jingleNodes[index].Path);
            }
            catch(Exception exc)
            {
                ReportException(exc);
            }
        }

        void SetRadialGradient(Button button)
        {
            GradientDrawable gradientDrawable = new GradientDrawable();
            gradientDrawable.SetGradientType(GradientType.RadialGradient);
            gradientDrawable.SetShape(ShapeType.Rectangle);
            gradientDrawable.SetGradientRadius(button.MeasuredWidth);
            // The button's plain background color becomes the outer color and ColorHelper.Lighter
            // with 50 gives the center color, so the button brightens toward its middle.
            global::Android.Graphics.Color c = (button.Background as ColorDrawable).Color;
            global::Android.Graphics.Color lighter = QX.Client.Shared.Helpers.ColorHelper.Lighter(UniColor.FromRgba(c.R, c.G, c.B, c.A), 50).ToAndroidColor();
            gradientDrawable.SetColors(new int[] { lighter, c });
            button.Background = gradientDrawable;
        }
    }
}
