/*
 * Small view animations built on ViewPropertyAnimator: a press effect that shrinks a view and then
 * restores it, and vertical slides by the view's own height.
 */
using System;
using Android.Views;
using Android.Views.Animations;

namespace VirtualRemote.Helpers
{
    static class AnimationHelper
    {
        public static void ButtonPress(View buttonOrImage, int durationMs = 100, float scale = 0.95f)
        {
			if (buttonOrImage == null)
			{
				throw new ArgumentException();
			}

            // Shrinks to scale over durationMs, and the end action grows it back to 1, so a press
            // lasts twice durationMs, which is 200 ms by default.
            buttonOrImage.Animate().ScaleX(scale).ScaleY(scale).SetDuration(durationMs).WithEndAction(new Java.Lang.Runnable(() =>
            {
                buttonOrImage.Animate().ScaleX(1).ScaleY(1).SetDuration(durationMs).Start();
            })).Start();
        }

        public static void SlideUp(View view, int duration)
        {
            view.TranslationY = view.Height;
            view.Animate().TranslationY(0).SetDuration(duration);
        }

        public static void SlideDown(View view, int duration)
        {
            view.Animate().TranslationY(view.Height).SetDuration(duration);
        }
    }
}
