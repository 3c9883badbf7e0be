/*
 * Draws a view in greyscale by rendering it into a hardware layer whose paint applies a
 * zero-saturation color matrix; passing false removes the layer and its filter.
 */
using Android.Graphics;
using Android.Views;

namespace VirtualRemote.Helpers
{
	public static class DrawHelper
	{
        public static void SetGreyscale(View v, bool greyscale)
        {
            if (greyscale)
            {
                ColorMatrix cm = new ColorMatrix();
                cm.SetSaturation(0);

                Paint greyScalePaint = new Paint();
                greyScalePaint.SetColorFilter(new ColorMatrixColorFilter(cm));
                v.SetLayerType(LayerType.Hardware, greyScalePaint);
            }
            else
            {
                v.SetLayerType(LayerType.None, null);
            }
        }
	}
}
