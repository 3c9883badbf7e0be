// Stands in for Android.Views.View, ViewStates, LayerType and ViewPropertyAnimator.
using System;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Util;
using AndroidStandIn;

namespace Android.Views
{
    public enum ViewStates
    {
        Visible = 0,
        Invisible = 4,
        Gone = 8
    }

    public enum LayerType
    {
        None = 0,
        Software = 1,
        Hardware = 2
    }

    /// <summary>Built with id, visibility, enabled and background from layout XML. Nothing is measured: sizes are 0.
    /// Animations jump to their end values.</summary>
    public class View : Java.Lang.Object
    {
        internal ViewGroup ParentGroup;
        /// <summary>The preference key of a settings control, found by AndroidStandIn.Ui like an id.</summary>
        internal string Key;
        internal Paint LayerPaint;
        private bool _layoutRequested;

        public View(Context context, IAttributeSet attrs)
        {
            Context = context;
            if (attrs == null)
            {
                return;
            }
            Id = Res.Id(attrs.GetAttributeValue(Res.AndroidNs, "id"));
            string visibility = attrs.GetAttributeValue(Res.AndroidNs, "visibility");
            Visibility = visibility == "gone" ? ViewStates.Gone : visibility == "invisible" ? ViewStates.Invisible : ViewStates.Visible;
            Enabled = attrs.GetAttributeValue(Res.AndroidNs, "enabled") != "false";
            string background = attrs.GetAttributeValue(Res.AndroidNs, "background");
            if (background != null)
            {
                // A background that is not a colour resource becomes a blank Drawable here, where
                // Android loads the referenced drawable.
                Background = Res.Color(background) is Color color ? new ColorDrawable(color) : new Drawable();
            }
        }

        public Context Context { get; }

        public int Id { get; set; } = -1;

        public ViewStates Visibility { get; set; }

        public bool Enabled { get; set; } = true;

        public float Alpha { get; set; } = 1;

        public float ScaleX { get; set; } = 1;

        public float ScaleY { get; set; } = 1;

        public float TranslationX { get; set; }

        public float TranslationY { get; set; }

        public float RotationY { get; set; }

        public float PivotX { get; set; }

        public float PivotY { get; set; }

        public int Width => 0;

        public int Height => 0;

        public int MeasuredWidth => 0;

        public Drawable Background { get; set; }

        /// <summary>
        /// Always null here, as if the view were never attached; Android gives the window's token
        /// once it is.
        /// </summary>
        public IBinder WindowToken => null;

        /// <summary>The text AndroidStandIn.Ui.Screen shows for it.</summary>
        internal virtual string ScreenText => null;

        public event EventHandler Click;

        public virtual bool PerformClick()
        {
            Click?.Invoke(this, EventArgs.Empty);
            return Click != null;
        }

        public bool Post(Action action) => PostDelayed(action, 0);

        public bool PostDelayed(Action action, long delayMillis)
        {
            Looper.MainLooper.Post(action, delayMillis);
            return true;
        }

        public ViewPropertyAnimator Animate() => new ViewPropertyAnimator(this);

        public void SetBackgroundColor(Color color) => Background = new ColorDrawable(color);

        public void SetLayerType(LayerType layerType, Paint paint) => LayerPaint = layerType == LayerType.None ? null : paint;

        public T FindViewById<T>(int id) where T : View => (T)FindViewTraversal(id);

        internal virtual View FindViewTraversal(int id) => id != -1 && id == Id ? this : null;

        /// <summary>
        /// Does nothing here; Android recomputes the drawable state.
        /// </summary>
        public void RefreshDrawableState()
        {
        }

        /// <summary>A layout pass follows on the main looper, as on the next frame.</summary>
        public void RequestLayout()
        {
            if (!_layoutRequested)
            {
                _layoutRequested = true;
                Post(() =>
                {
                    _layoutRequested = false;
                    OnLayoutPass();
                });
            }
        }

        /// <summary>
        /// Does nothing here; Android marks the view to be laid out on the next pass.
        /// </summary>
        public void ForceLayout()
        {
        }

        internal virtual void OnLayoutPass()
        {
        }
    }

    public class ViewPropertyAnimator : Java.Lang.Object
    {
        private readonly View _view;

        internal ViewPropertyAnimator(View view)
        {
            _view = view;
        }

        public ViewPropertyAnimator ScaleX(float value) => Set(() => _view.ScaleX = value);

        public ViewPropertyAnimator ScaleY(float value) => Set(() => _view.ScaleY = value);

        public ViewPropertyAnimator TranslationY(float value) => Set(() => _view.TranslationY = value);

        public ViewPropertyAnimator SetDuration(long duration) => this;

        /// <summary>Runs once the animation has ended: on the main looper, after what is queued.</summary>
        public ViewPropertyAnimator WithEndAction(Java.Lang.IRunnable runnable) => Set(() => _view.Post(runnable.Run));

        private ViewPropertyAnimator Set(Action change)
        {
            change();
            return this;
        }

        public void Start()
        {
        }
    }
}
