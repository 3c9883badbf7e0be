using CYTEVIO.DataTypes;

namespace QX.Client.Shared.Helpers
{
    /// <summary>
    /// Colour arithmetic for the pads.
    /// </summary>
    public static class ColorHelper
    {
        /// <summary>
        /// Moves each of R, G and B that percent of the way toward 255; alpha is kept.
        /// </summary>
        public static UniColor Lighter(UniColor c, int percent)
        {
            return new UniColor(Lighter(c.R, percent), Lighter(c.G, percent), Lighter(c.B, percent), c.A);
        }

        private static byte Lighter(byte channel, int percent)
        {
            return (byte)(channel + (255 - channel) * percent / 100);
        }
    }
}
