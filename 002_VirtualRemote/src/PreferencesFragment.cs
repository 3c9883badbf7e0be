using Android.OS;
using AndroidX.Preference;

namespace VirtualRemote
{
    /// <summary>
    /// The settings page. Its preferences write the keys that Helpers.Settings reads from the
    /// default shared preferences.
    /// </summary>
    class PreferencesFragment : PreferenceFragmentCompat
    {
        public override void OnCreatePreferences(Bundle savedInstanceState, string rootKey)
        {
            SetPreferencesFromResource(Resource.Xml.preferences, rootKey);
        }
    }
}
