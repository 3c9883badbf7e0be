// Stands in for Android.OS.Bundle: a key/value map of the types the app stores.
using System.Collections.Generic;

namespace Android.OS
{
    public sealed class Bundle : Java.Lang.Object
    {
        private readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        private T Get<T>(string key, T defaultValue)
        {
            return _values.TryGetValue(key, out object value) && value is T t ? t : defaultValue;
        }

        public void PutInt(string key, int value) => _values[key] = value;

        public int GetInt(string key) => Get(key, 0);

        public void PutBoolean(string key, bool value) => _values[key] = value;

        public bool GetBoolean(string key, bool defaultValue) => Get(key, defaultValue);

        public void PutString(string key, string value) => _values[key] = value;

        public string GetString(string key) => Get<string>(key, null);

        public void PutStringArray(string key, string[] value) => _values[key] = value;

        public string[] GetStringArray(string key) => Get<string[]>(key, null);

        public void PutByteArray(string key, byte[] value) => _values[key] = value;

        public byte[] GetByteArray(string key) => Get<byte[]>(key, null);
    }
}
