/*
 * Records points and rank for one keypad, tagged with a Guid. It is marked Serializable and also
 * mapped to short JSON keys.
 */
using System;

using Newtonsoft.Json;

namespace CYTEVIO.DataTypes
{
    [Serializable]
    public class BonusPoints
    {
        [JsonProperty("id")]
        public Guid Identity { get; set; }

        [JsonProperty("k")]
        public int Keypad { get; set; }

        [JsonProperty("p")]
        public int Points { get; set; }

        [JsonProperty("r")]
        public int Rank { get; set; }
    }
}
