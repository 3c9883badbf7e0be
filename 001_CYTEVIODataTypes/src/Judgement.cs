/*
 * Records a true or false verdict for each device, keyed by integer device id, for one
 * Guid-identified answer, plus an end time.
 */
using System;
using System.Collections.Generic;

using Newtonsoft.Json;

namespace CYTEVIO.DataTypes
{
    [Serializable]
    public class Judgement
    {
        [JsonProperty("a")]
        public string Answer { get; set; }

        [JsonProperty("id")]
        public Guid Identity { get; set; }

        /// <summary>
        /// Newtonsoft.Json writes the int keys as JSON property-name strings.
        /// </summary>
        [JsonProperty("j")]
        public Dictionary<int, bool> DeviceJudgement { get; set; }

        [JsonProperty("et")]
        public int EndTime { get; set; }
    }
}
