/*
 * Holds three vote counts, written by Newtonsoft.Json under the short keys a, d and nv.
 */
using Newtonsoft.Json;

namespace CYTEVIO.DataTypes
{
    public class AgreeDisagreeSummary
    {
        [JsonProperty("a")]
        public int Agree { get; set; }

        [JsonProperty("d")]
        public int Disagree { get; set; }

        [JsonProperty("nv")]
        public int NoVote { get; set; }
    }
}
