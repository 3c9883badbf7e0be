// Stands in for Android.Graphics.Bitmap, BitmapFactory, ColorMatrix, ColorMatrixColorFilter and Paint.
namespace Android.Graphics
{
    public sealed class Bitmap : Java.Lang.Object
    {
        internal Bitmap(byte[] data)
        {
            Data = data;
        }

        internal byte[] Data { get; }
    }

    /// <summary>
    /// Any non-empty bytes become a bitmap here; Android returns null for bytes it cannot decode as
    /// an image.
    /// </summary>
    public static class BitmapFactory
    {
        /// <summary>Null for no bytes.</summary>
        public static Bitmap DecodeByteArray(byte[] data, int offset, int length) => data == null || length == 0 ? null : new Bitmap(data[offset..(offset + length)]);
    }

    public class ColorMatrix : Java.Lang.Object
    {
        internal float Saturation = 1;

        public void SetSaturation(float sat) => Saturation = sat;
    }

    public class ColorFilter : Java.Lang.Object
    {
    }

    public class ColorMatrixColorFilter : ColorFilter
    {
        public ColorMatrixColorFilter(ColorMatrix matrix)
        {
            Matrix = matrix;
        }

        internal ColorMatrix Matrix { get; }
    }

    public class Paint : Java.Lang.Object
    {
        internal ColorFilter Filter;

        public ColorFilter SetColorFilter(ColorFilter filter) => Filter = filter;
    }
}
