// Stands in for Android.Widget.TextView, EditText, Button, CheckedTextView, CompoundButton and Switch.
using System;
using Android.Content;
using Android.Graphics;
using Android.Text;
using Android.Util;
using Android.Views;
using AndroidStandIn;

namespace Android.Widget
{
    public interface ICheckable
    {
        bool Checked { get; set; }
    }

    public class TextView : View
    {
        private string _text = string.Empty;

        public TextView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            _text = Res.Text(attrs?.GetAttributeValue(Res.AndroidNs, "text")) ?? string.Empty;
        }

        public event EventHandler<TextChangedEventArgs> TextChanged;

        public string Text
        {
            get => _text;
            set
            {
                _text = value ?? string.Empty;
                TextChanged?.Invoke(this, new TextChangedEventArgs(_text));
            }
        }

        internal override string ScreenText => _text;

        /// <summary>
        /// An empty body in this stub, unlike Android, where this sets the text's color.
        /// </summary>
        public void SetTextColor(Color color)
        {
        }

        /// <summary>
        /// An empty body in this stub, unlike Android, where this sets the text's size in the given
        /// unit.
        /// </summary>
        public void SetTextSize(ComplexUnitType unit, float size)
        {
        }
    }

    public class EditText : TextView
    {
        public EditText(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }

    public class Button : TextView
    {
        public Button(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }

    public class CheckedTextView : TextView, ICheckable
    {
        public CheckedTextView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public bool Checked { get; set; }
    }

    /// <summary>A click toggles it, then its click listeners run.</summary>
    public class CompoundButton : Button, ICheckable
    {
        public CompoundButton(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public bool Checked { get; set; }

        public override bool PerformClick()
        {
            Checked = !Checked;
            base.PerformClick();
            // This stub always returns true, whereas Android returns whether a click listener was
            // called.
            return true;
        }
    }

    public class Switch : CompoundButton
    {
        public Switch(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }
}
