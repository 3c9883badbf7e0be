// Stands in for AndroidX.Preference.PreferenceFragmentCompat: a settings screen from Resources/xml.
using System.Linq;
using System.Xml.Linq;
using Android.Content;
using Android.OS;
using Android.Preferences;
using Android.Views;
using Android.Widget;
using AndroidStandIn;

namespace AndroidX.Preference
{
    /// <summary>One control per preference, found by Ui under its key: a Switch for switch and check box
    /// preferences, an EditText for EditTextPreference. Each shows the stored value (a missing one is
    /// stored from android:defaultValue, as the real screen does) and writes through to the default shared
    /// preferences.</summary>
    public abstract class PreferenceFragmentCompat : AndroidX.Fragment.App.Fragment
    {
        private XElement _screen;

        public abstract void OnCreatePreferences(Bundle savedInstanceState, string rootKey);

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            OnCreatePreferences(savedInstanceState, null);
        }

        public void SetPreferencesFromResource(int preferencesResId, string key)
        {
            _screen = Res.Xml(preferencesResId);
            if (key != null)
            {
                // A key with no match makes First throw InvalidOperationException here; Android
                // throws IllegalArgumentException instead.
                _screen = _screen.DescendantsAndSelf().First(e => Attr(e, "key") == key);
            }
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var list = new LinearLayout(Activity, null);
            ISharedPreferences prefs = PreferenceManager.GetDefaultSharedPreferences(Activity);
            foreach (XElement preference in _screen?.Descendants() ?? Enumerable.Empty<XElement>())
            {
                string key = Attr(preference, "key");
                string defaultValue = Res.Text(Attr(preference, "defaultValue"));
                string kind = preference.Name.LocalName;
                if (key == null)
                {
                    continue;
                }
                if (kind.StartsWith("EditText"))
                {
                    if (!prefs.Contains(key) && defaultValue != null)
                    {
                        prefs.Edit().PutString(key, defaultValue).Commit();
                    }
                    var edit = new EditText(Activity, null) { Key = key, Text = prefs.GetString(key, string.Empty) };
                    // Every text change is stored at once in this stub, whereas Android's
                    // EditTextPreference stores the value only when its dialog is confirmed.
                    edit.TextChanged += (s, e) => prefs.Edit().PutString(key, edit.Text).Commit();
                    list.AddView(edit);
                }
                else if (kind.StartsWith("Switch") || kind.StartsWith("CheckBox"))
                {
                    if (!prefs.Contains(key) && defaultValue != null)
                    {
                        prefs.Edit().PutBoolean(key, defaultValue == "true").Commit();
                    }
                    var toggle = new Switch(Activity, null) { Key = key, Text = Res.Text(Attr(preference, "title")), Checked = prefs.GetBoolean(key, false) };
                    toggle.Click += (s, e) => prefs.Edit().PutBoolean(key, toggle.Checked).Commit();
                    list.AddView(toggle);
                }
            }
            return list;
        }

        private static string Attr(XElement element, string name)
        {
            return (string)element.Attribute(XName.Get(name, Res.AndroidNs));
        }
    }
}
