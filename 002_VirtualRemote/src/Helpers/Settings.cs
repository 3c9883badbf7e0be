/*
 * Static accessors over the app's default SharedPreferences, which every read and write fetches
 * again through GetPrefs. Each typed property maps to one key with a default, and each Put method
 * writes one key and commits it synchronously before returning. Registrations are stored as a
 * string set, one encoded entry per RemoteControlRegistration, and are parsed back on each read.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Media;
using Android.Preferences;

namespace VirtualRemote.Helpers
{
	class Settings
	{
		public static bool KeepScreenOn
        {
            get => GetBool("pref_keepDisplayOn", true);
            // Only this class can set it, and it never does: the settings page writes the key.
            private set => PutBool("pref_keepDisplayOn", value);
        }

		public static bool PlaySound
        {
            get => GetBool("pref_playSound", true);
            set => PutBool("pref_playSound", value);
        }

		public static string ServerUrl
        {
            get => GetString("pref_serverUrl", "https://www.remote-server.example");
        }

		public static Guid UserId
		{
			get => GetGuid("userid");
			set => PutGuid("userid", value);
		}

        public static string Name
        {
            get => GetString("name");
            set => PutString("name", value);
        }

        public static string Pin
        {
            get => GetString("pin");
            set => PutString("pin", value);
        }

        public static List<RemoteControlRegistration> Registrations
        {
            get
            {
				List<RemoteControlRegistration> result = new List<RemoteControlRegistration>();
				// A parse failure stops the loop; entries read before it are kept and the rest are
				// dropped.
				try
				{
					ICollection<string> values = GetStringSet("remotecontrolregistrations");
                    foreach (string value in values)
                    {
                        result.Add(RemoteControlRegistration.FromString(value));
                    }
                }
                catch
                {
                }
                return result;
            }
            set
            {
                List<string> values = new List<string>();
                int id = 0;
                // Each entry is prefixed with its list index, so two registrations with the same
                // name and token still stay separate entries in the set.
                value.ForEach(v => values.Add(v.ToString(id++)));
                PutStringSet("remotecontrolregistrations", values);
            }
        }

        #region Implementation

		public static bool GetBool(string key, bool defaultValue)
		{
			return GetPrefs().GetBoolean(key, defaultValue);
		}

		public static string GetString(string key, string defaultValue = "")
		{
			return GetPrefs().GetString(key, defaultValue);
		}

        public static Guid GetGuid(string key)
        {
            // With no stored id, the default is the text of Guid.Empty, which parses back to
            // Guid.Empty.
            return Guid.Parse(GetPrefs().GetString(key, Guid.Empty.ToString()));
        }

        public static ICollection<string> GetStringSet(string key)
        {
            // A missing key yields an empty collection, so the getter returns an empty list.
            return GetPrefs().GetStringSet(key, new List<string>());
        }

		public static void PutString(string key, string value)
		{
			var prefsEditor = GetPrefs().Edit();
			prefsEditor.PutString(key, value);
			prefsEditor.Commit();
		}

		public static void PutBool(string key, bool value)
		{
			var prefsEditor = GetPrefs().Edit();
			prefsEditor.PutBoolean(key, value);
			prefsEditor.Commit();
		}

        public static void PutGuid(string key, Guid value)
        {
            var prefsEditor = GetPrefs().Edit();
            prefsEditor.PutString(key, value.ToString());
            prefsEditor.Commit();
        }

        public static void PutStringSet(string key, ICollection<string> values)
        {
            var prefsEditor = GetPrefs().Edit();
            prefsEditor.PutStringSet(key, values);
            prefsEditor.Commit();
        }

        /// <summary>
        /// Uses the application context, so every activity reads and writes the same preferences.
        /// </summary>
        public static ISharedPreferences GetPrefs()
		{
			return PreferenceManager.GetDefaultSharedPreferences(global::Android.App.Application.Context);
        }
        #endregion
    }

    /// <summary>
    /// IsOnline is not part of the stored text, so it reads back as false.
    /// </summary>
    class RemoteControlRegistration
    {
        public string Name { get; set; }
        public string Token { get; set; }

        public bool IsOnline { get; set; }

        /// <summary>
        /// Name and token are escaped, so a '|' in them can't break parsing in FromString.
        /// </summary>
        public string ToString(int index)
        {
            // Example: index 2, Name "A|B" and Token "t" give "2|A%7CB|t".
            return $"{index}|{Uri.EscapeDataString(Name)}|{Uri.EscapeDataString(Token)}";
        }

        public static RemoteControlRegistration FromString(string s)
        {
            // The index in split[0] is not read back, and any string without exactly three parts
            // throws ArgumentException.
            string[] split = s.Split("|".ToCharArray());
            if (split.Length == 3)
            {
                return new RemoteControlRegistration
                {
                    Name = Uri.UnescapeDataString(split[1]),
                    Token = Uri.UnescapeDataString(split[2])
                };
            }

            throw new ArgumentException();
        }
    }
}
