// Stands in for Android.Media.ToneGenerator: each tone started counts as a beep in AndroidStandIn.Device.
namespace Android.Media
{
    public enum Stream
    {
        Notification = 5
    }

    public enum Tone
    {
        PropBeep = 24
    }

    public class ToneGenerator : Java.Lang.Object
    {
        public const int MaxVolume = 100;

        public ToneGenerator(Stream streamType, int volume)
        {
        }

        public bool StartTone(Tone toneType, int durationMs) => AndroidStandIn.Device.Beep();
    }
}
