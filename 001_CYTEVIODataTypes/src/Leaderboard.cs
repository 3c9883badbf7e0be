/*
 * Holds an array of top entries and one separate entry, with no JSON key mapping.
 */
using System;

namespace CYTEVIO.DataTypes
{
    [Serializable]
    public class Leaderboard
    {
        public LeaderboardEntry[] TopEntries { get; set; }
        public LeaderboardEntry YourEntry { get; set; }
    }
}
