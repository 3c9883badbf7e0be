// Stands in for Android.Graphics.Drawables: Drawable, ColorDrawable and GradientDrawable.
namespace Android.Graphics.Drawables
{
    public enum GradientType
    {
        LinearGradient = 0,
        RadialGradient = 1
    }

    public enum ShapeType
    {
        Rectangle = 0
    }

    public class Drawable : Java.Lang.Object
    {
    }

    public class ColorDrawable : Drawable
    {
        public ColorDrawable(Color color)
        {
            Color = color;
        }

        public Color Color { get; }
    }

    public class GradientDrawable : Drawable
    {
        internal int[] Colors;

        /// <summary>
        /// Type, shape and radius are dropped here; Android's GradientDrawable draws with them.
        /// </summary>
        public void SetGradientType(GradientType gradient)
        {
        }

        public void SetShape(ShapeType shape)
        {
        }

        public void SetGradientRadius(float gradientRadius)
        {
        }

        public void SetColors(int[] colors) => Colors = colors;
    }
}
