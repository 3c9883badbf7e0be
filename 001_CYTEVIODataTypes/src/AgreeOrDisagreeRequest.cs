/*
 * Carries one agree-or-disagree prompt with a Guid, a time limit, a title, a question text and a
 * winner keypad number. Each field is written under a short JSON key.
 */
using System;

using Newtonsoft.Json;

namespace CYTEVIO.DataTypes
{
    public class AgreeOrDisagreeRequest
    {
        [JsonProperty("id")]
        public Guid Identity { get; set; }

        [JsonProperty("to")]
        public int TimeoutSec { get; set; }

        [JsonProperty("t")]
        public string Title { get; set; }

        [JsonProperty("q")]
        public string Question { get; set; }

        [JsonProperty("wk")]
        public int WinnerKeypad { get; set; }
    }
}
