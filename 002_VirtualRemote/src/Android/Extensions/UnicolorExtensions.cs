/*
 * Converts a UniColor to an Android Color, passing its alpha, red, green and blue channels through
 * unchanged.
 */
using CYTEVIO.DataTypes;
using Color = Android.Graphics.Color;

namespace VirtualRemote.Extensions
{
    public static class UniColorExtensions
    {
        public static Color ToAndroidColor(this UniColor uc)
        {
            return Color.Argb(uc.A, uc.R, uc.G, uc.B);
        }
    }
}
