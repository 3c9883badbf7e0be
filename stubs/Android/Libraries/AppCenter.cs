// Stands in for Microsoft App Center (Microsoft.AppCenter, .Analytics, .Crashes): nothing is sent
// anywhere; what is started and tracked is recorded in AndroidStandIn.AppCenterRecord.
using System;
using System.Collections.Generic;

namespace Microsoft.AppCenter
{
    public static class AppCenter
    {
        public static void Start(string appSecret, params Type[] services)
        {
            AndroidStandIn.AppCenterRecord.Add(AndroidStandIn.AppCenterRecord.Started, services);
        }
    }
}

namespace Microsoft.AppCenter.Analytics
{
    public static class Analytics
    {
        public static void TrackEvent(string name, IDictionary<string, string> properties = null)
        {
            AndroidStandIn.AppCenterRecord.Add(AndroidStandIn.AppCenterRecord.Events, new[] { name });
        }
    }
}

namespace Microsoft.AppCenter.Crashes
{
    public static class Crashes
    {
        public static void TrackError(Exception exception, IDictionary<string, string> properties = null)
        {
            AndroidStandIn.AppCenterRecord.Add(AndroidStandIn.AppCenterRecord.Errors, new[] { exception });
        }
    }
}

namespace AndroidStandIn
{
    /// <summary>What the app gave App Center. Tracking comes from any thread: read the lists after Host.Idle().</summary>
    public static class AppCenterRecord
    {
        public static List<Type> Started { get; } = new List<Type>();
        public static List<string> Events { get; } = new List<string>();
        public static List<Exception> Errors { get; } = new List<Exception>();

        internal static void Add<T>(List<T> list, IEnumerable<T> items)
        {
            lock (list)
            {
                list.AddRange(items);
            }
        }

        internal static void Reset()
        {
            Started.Clear();
            Events.Clear();
            Errors.Clear();
        }
    }
}
