// Stands in for Android.Content.ISharedPreferences and its editor.
using System.Collections.Generic;

namespace Android.Content
{
    /// <summary>
    /// Android's interface also has GetInt, GetLong, GetFloat and All.
    /// </summary>
    public interface ISharedPreferences
    {
        bool Contains(string key);

        bool GetBoolean(string key, bool defValue);

        string GetString(string key, string defValue);

        ICollection<string> GetStringSet(string key, ICollection<string> defValues);

        ISharedPreferencesEditor Edit();
    }

    public interface ISharedPreferencesEditor
    {
        ISharedPreferencesEditor PutBoolean(string key, bool value);

        ISharedPreferencesEditor PutString(string key, string value);

        ISharedPreferencesEditor PutStringSet(string key, ICollection<string> values);

        bool Commit();
    }
}
