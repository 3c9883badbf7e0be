/*
 * App-wide constants: the preferences name and timeouts, all timeouts in milliseconds.
 */
namespace VirtualRemote.Helpers
{
    static class Globals
    {
        public static string Preferences => "ValsaNo Virtual Keypad";
        public static int RefreshTimeoutMs => 10000;
        public static int RunQuizTimeoutMs => 30000;
        public static int ErrorMessageTimeoutMs => 4000;
    }
}
