/*
 * Pairs a keypad number with an agree flag under the keys k and a.
 */
using Newtonsoft.Json;

namespace CYTEVIO.DataTypes
{
    public class AgreeOrDisagreeResult
    {
        [JsonProperty("k")]
        public int Keypad { get; set; }

        /// <summary>
        /// Nullable, so the result has three states: true, false or null.
        /// </summary>
        [JsonProperty("a")]
        public bool? Agree { get; set; }
    }
}
