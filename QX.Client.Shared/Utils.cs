using System.Text;
using Newtonsoft.Json;

namespace QX.Client.Shared
{
    /// <summary>
    /// Turns values into bytes and back (Newtonsoft JSON in UTF-8), e.g. to pass them in a Bundle.
    /// </summary>
    public static class Utils
    {
        public static byte[] Serialize<T>(T value)
        {
            return Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(value));
        }

        public static T Deserialize<T>(byte[] data)
        {
            return JsonConvert.DeserializeObject<T>(Encoding.UTF8.GetString(data));
        }
    }
}
