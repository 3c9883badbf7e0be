// Stands in for Plugin.LatestVersion (Xam.Plugin.LatestVersion): asks the app store whether the
// installed version is the newest. The store here is AndroidStandIn.Store: its Version (null: the
// installed one, so "already latest") is what the store lists; OpenAppInStore counts the visits.
// The installed version is the manifest's android:versionName (Properties/AndroidManifest.xml, copied
// beside the app by Android.targets).
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Linq;
using Plugin.LatestVersion.Abstractions;

namespace Plugin.LatestVersion.Abstractions
{
    public interface ILatestVersion
    {
        Task<bool> IsUsingLatestVersion();
        Task OpenAppInStore();
    }
}

namespace Plugin.LatestVersion
{
    public static class CrossLatestVersion
    {
        public static ILatestVersion Current { get; } = new LatestVersionImplementation();
    }

    public class LatestVersionImplementation : ILatestVersion
    {
        public Task<bool> IsUsingLatestVersion()
        {
            string installed = AndroidStandIn.Store.InstalledVersion;
            string latest = AndroidStandIn.Store.Version ?? installed;
            return Task.FromResult(Compare(latest, installed) <= 0);
        }

        public Task OpenAppInStore()
        {
            AndroidStandIn.Store.Open();
            return Task.CompletedTask;
        }

        // "1.2" and "1.2.0" are the same version.
        private static int Compare(string a, string b)
        {
            int[] x = a.Split('.').Select(int.Parse).ToArray();
            int[] y = b.Split('.').Select(int.Parse).ToArray();
            for (int i = 0; i < Math.Max(x.Length, y.Length); i++)
            {
                int c = (i < x.Length ? x[i] : 0).CompareTo(i < y.Length ? y[i] : 0);
                if (c != 0)
                {
                    return c;
                }
            }
            return 0;
        }
    }
}

namespace AndroidStandIn
{
    public static class Store
    {
        private static int _opened;

        /// <summary>The version the store lists; null: the installed one.</summary>
        public static string Version { get; set; }

        public static int OpenedInStore => _opened;

        internal static string InstalledVersion
        {
            get
            {
                string path = Path.Combine(AppContext.BaseDirectory, "Properties", "AndroidManifest.xml");
                XNamespace android = "http://schemas.android.com/apk/res/android";
                return (string)XDocument.Load(path).Root.Attribute(android + "versionName");
            }
        }

        internal static void Open()
        {
            System.Threading.Interlocked.Increment(ref _opened);
        }

        internal static void Reset()
        {
            Version = null;
            _opened = 0;
        }
    }
}
