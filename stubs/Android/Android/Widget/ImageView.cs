// Stands in for Android.Widget.ImageView and ImageButton: they keep the image they are given.
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
    public class ImageView : View
    {
        internal object Image;

        public ImageView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public void SetImageBitmap(Bitmap bm) => Image = bm;

        public void SetImageResource(int resId) => Image = resId;
    }

    public class ImageButton : ImageView
    {
        public ImageButton(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }
}
