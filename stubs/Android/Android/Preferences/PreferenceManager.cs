// Stands in for Android.Preferences.PreferenceManager: default shared preferences, kept in memory.
using System.Collections.Generic;
using Android.Content;

namespace Android.Preferences
{
    public static class PreferenceManager
    {
        private static readonly SharedPreferences Default = new SharedPreferences();

        public static ISharedPreferences GetDefaultSharedPreferences(Context context) => Default;

        internal static void Clear()
        {
            lock (Default.Values)
            {
                Default.Values.Clear();
            }
        }

        private sealed class SharedPreferences : ISharedPreferences
        {
            public readonly Dictionary<string, object> Values = new Dictionary<string, object>();

            private T Get<T>(string key, T defValue)
            {
                lock (Values)
                {
                    return Values.TryGetValue(key, out object value) ? (T)value : defValue;
                }
            }

            public bool Contains(string key) => Get<object>(key, null) != null;

            public bool GetBoolean(string key, bool defValue) => Get(key, defValue);

            public string GetString(string key, string defValue) => Get(key, defValue);

            public ICollection<string> GetStringSet(string key, ICollection<string> defValues) => Get<List<string>>(key, null)?.ToArray() ?? defValues;

            public ISharedPreferencesEditor Edit() => new Editor { Prefs = this };

            /// <summary>Changes are kept until Commit.</summary>
            private sealed class Editor : Dictionary<string, object>, ISharedPreferencesEditor
            {
                public SharedPreferences Prefs;

                public ISharedPreferencesEditor PutBoolean(string key, bool value) => Put(key, value);

                /// <summary>
                /// A null value is stored as null here, so GetString then gives null rather than
                /// its default; Android treats putting null as removing the key.
                /// </summary>
                public ISharedPreferencesEditor PutString(string key, string value) => Put(key, value);

                public ISharedPreferencesEditor PutStringSet(string key, ICollection<string> values) => Put(key, values == null ? null : new List<string>(values));

                private ISharedPreferencesEditor Put(string key, object value)
                {
                    this[key] = value;
                    return this;
                }

                public bool Commit()
                {
                    lock (Prefs.Values)
                    {
                        foreach (var change in this)
                        {
                            Prefs.Values[change.Key] = change.Value;
                        }
                    }
                    return true;
                }
            }
        }
    }
}
