/*
 * Named RGB colors used across the UI; each property builds a new Color on every read instead of
 * returning a stored instance.
 */
using Android.Graphics;
using Color = Android.Graphics.Color;

namespace VirtualRemote.Helpers
{
    static class ColorTable
    {
        public static Color SelectedBackground => new Color(187, 222, 251);
        public static Color CurrentQuestionColor => new Color(178, 255, 89);
        public static Color ValsaNoYellow => new Color(255, 237, 0);
        public static Color ThemeDarkBlue => new Color(25,118,210);
        public static Color ThemeLightBlue => new Color(33, 150, 243);
        public static Color QuestionDoneColor => new Color(254, 255, 205);
    }
}
