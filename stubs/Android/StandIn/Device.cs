// Stand-in-only: what the device did that the screen doesn't show.
using System.Threading;

namespace AndroidStandIn
{
    public static class Device
    {
        private static int _beeps;

        /// <summary>Tones started with Android.Media.ToneGenerator.</summary>
        public static int Beeps => _beeps;

        internal static bool Beep() => Interlocked.Increment(ref _beeps) > 0;

        internal static void Reset() => _beeps = 0;
    }
}
