/*
 * Three ViewPager page transformers, each called with a position where 0 is the centered page and
 * -1 or 1 is a page one width to the side. Each hides a page at exactly 1.0 by setting its alpha
 * to 0. ScaleTransformer shrinks side pages and draws them in, WheelPageTransformer turns them
 * about the edge facing the center, and FadeTransformer fades them.
 */
using System;
using Android.Views;
using Android.Widget;
using Java.Lang;
using Java.Util;
using AndroidX.ViewPager.Widget;
using Math = System.Math;

namespace VirtualRemote.Helpers
{
    public class ScaleTransformer : Java.Lang.Object, AndroidX.ViewPager.Widget.ViewPager.IPageTransformer
    {
        private float MinScale = 0.5f;

        public void TransformPage(View view, float position)
        {
            if (position == 1.0f)
            {
                view.Alpha = 0;
                return;
            }
            view.Alpha = 1;

            // Example: position 0.5 gives alignment 0.25 and scale 0.75; a 400 px page then has
            // scaleWidth 50 and shifts 25 px toward the center.
            float alignment = Math.Abs(position) * (1.0f - MinScale);
            float scaleVal = 1f - alignment;

            view.ScaleX = scaleVal;
            view.ScaleY = scaleVal;

            float pageWidth = view.Width;

            float scaleWidth = pageWidth * (1 - scaleVal) / 2;
            float translationValue = scaleWidth;
            if (position < 0)
                translationValue = translationValue / 2;
            else
                translationValue = -translationValue / 2;

            view.TranslationX = translationValue;
        }
    }

    class WheelPageTransformer : Java.Lang.Object, AndroidX.ViewPager.Widget.ViewPager.IPageTransformer
    {
        const float MaxAngle = 30;

        public void TransformPage(View view, float position)
        {
            if (position == 1.0f)
            {
                view.Alpha = 0;
                return;
            }
            view.Alpha = 1;

            view.PivotY = view.Height / 2;

            if (position < 0)
            {
                view.PivotX = view.Width;
            }
            else
            {
                view.PivotX = 0;
            }

            // Example: position -0.5 with the pivot on the right edge gives -15 degrees.
            view.RotationY = MaxAngle * position;

        }
    }

    public class FadeTransformer : Java.Lang.Object, AndroidX.ViewPager.Widget.ViewPager.IPageTransformer
    {
        private float MinAlpha = 0.3f;

        public void TransformPage(View view, float position)
        {
            if (position == 1.0f)
            {
                view.Alpha = 0;
                return;
            }

            float alignment = (1.0f - Math.Abs(position));
            // Example: position 0.5 gives alpha 0.3 + 0.7 × 0.5 = 0.65; the centered page gets 1.
            float scaleVal = MinAlpha + (1.0f - MinAlpha) * alignment;

            view.Alpha = scaleVal;
        }
    }
}
