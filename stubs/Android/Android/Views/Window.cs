// Stands in for Android.Views.Window, its layout params and flags: what the app asks of its window.
using System;

namespace Android.Views
{
    [Flags]
    public enum WindowManagerFlags
    {
        KeepScreenOn = 0x80
    }

    public enum WindowFeatures
    {
        NoTitle = 1
    }

    public class WindowManagerLayoutParams : Java.Lang.Object
    {
        public WindowManagerFlags Flags { get; set; }
    }

    public class Window : Java.Lang.Object
    {
        private bool _hasContent;

        public WindowManagerLayoutParams Attributes { get; } = new WindowManagerLayoutParams();

        public bool RequestFeature(WindowFeatures featureId)
        {
            if (_hasContent)
            {
                // Android throws AndroidRuntimeException here, not InvalidOperationException.
                throw new InvalidOperationException("requestFeature() must be called before adding content");
            }
            return true;
        }

        public void AddFlags(WindowManagerFlags flags) => Attributes.Flags |= flags;

        public void ClearFlags(WindowManagerFlags flags) => Attributes.Flags &= ~flags;

        internal void ContentAdded() => _hasContent = true;
    }
}
