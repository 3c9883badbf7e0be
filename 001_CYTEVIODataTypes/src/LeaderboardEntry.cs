/*
 * One leaderboard row with name, score, keypad and rank, written under the one-letter keys n, s, k
 * and r.
 */
using System;

using Newtonsoft.Json;

namespace CYTEVIO.DataTypes
{
    [Serializable]
    public class LeaderboardEntry
    {
        [JsonProperty("n")]
        public string Name { get; set; }
        [JsonProperty("s")]
        public int Score { get; set; }
        [JsonProperty("k")]
        public int Keypad { get; set; }
        [JsonProperty("r")]
        public int Rank { get; set; }
    }
}
