using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace QX.Client.Shared
{
    /// <summary>
    /// Reads a remote's QR code: a JSON object {"Token":...,"Name":...}.
    /// </summary>
    public static class QrCodeParser
    {
        /// <summary>
        /// True only when the text is such an object with a non-empty token and name.
        /// </summary>
        public static bool Parse(string text, out string token, out string name)
        {
            token = null;
            name = null;
            try
            {
                if (JToken.Parse(text ?? string.Empty) is JObject json)
                {
                    token = (string)json["Token"];
                    name = (string)json["Name"];
                }
            }
            catch (JsonException)
            {
            }

            return !string.IsNullOrEmpty(token) && !string.IsNullOrEmpty(name);
        }
    }
}
