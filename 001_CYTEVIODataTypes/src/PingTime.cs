/*
 * Links a device number to a time in milliseconds under the keys d and t.
 */
using Newtonsoft.Json;

namespace CYTEVIO.DataTypes
{
    public class PingTime
    {
        [JsonProperty("d")]
        public int Device { get; set; }

        [JsonProperty("t")]
        public int TimeMs { get; set; }
    }
}
