/*
 * Score and rank for one keypad, written under the keys k, s and r.
 */
using Newtonsoft.Json;

namespace CYTEVIO.DataTypes
{
    public class IntermediateScore
    {
        [JsonProperty("k")]
        public int Keypad { get; set; }

        [JsonProperty("s")]
        public int Score { get; set; }

        [JsonProperty("r")]
        public int Rank { get; set; }
    }
}
