/*
 * One countdown update, holding the remaining milliseconds and a points value under the keys t and
 * p.
 */
using Newtonsoft.Json;
using System;

namespace CYTEVIO.DataTypes
{
    [Serializable]
    public class CountdownTick
    {
        [JsonProperty("t")]
        public int TimeLeftMs { get; set; }

        [JsonProperty("p")]
        public int Points { get; set; }
    }
}
