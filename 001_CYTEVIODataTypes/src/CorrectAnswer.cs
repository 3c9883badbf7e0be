/*
 * Marks an answer string as correct or not for a Guid-identified item, with an integer end time,
 * under short JSON keys.
 */
using System;

using Newtonsoft.Json;

namespace CYTEVIO.DataTypes
{
    [Serializable]
    public class CorrectAnswer
    {
        [JsonProperty("a")]
        public string Answer { get; set; }

        [JsonProperty("id")]
        public Guid Identity { get; set; }

        [JsonProperty("c")]
        public bool Correct { get; set; }

        [JsonProperty("et")]
        public int EndTime { get; set; }
    }
}
