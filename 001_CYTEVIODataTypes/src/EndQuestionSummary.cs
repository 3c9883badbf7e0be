/*
 * Three counts written under the keys nr, nw and nu; these JSON keys differ from the property
 * names.
 */
using Newtonsoft.Json;

namespace CYTEVIO.DataTypes
{
    public class EndQuestionSummary
    {
        [JsonProperty("nr")]
        public int Correct { get; set; }
        [JsonProperty("nw")]
        public int Incorrect { get; set; }
        [JsonProperty("nu")]
        public int NoVote { get; set; }
    }
}
