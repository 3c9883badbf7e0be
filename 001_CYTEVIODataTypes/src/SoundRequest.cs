/*
 * Describes one sound command for a channel. The sound is given as bytes or as a URL, with start
 * and end times and a loop flag.
 */
using Newtonsoft.Json;

namespace CYTEVIO.DataTypes
{
    public class SoundRequest
    {
        /// <summary>
        /// Play is 0, so it is the default for the enum and for the Command property.
        /// </summary>
        public enum SoundCommand
        {
            Play = 0,
            Stop,
            Pause,
            Resume
        }

        /// <summary>
        /// Command has no JsonProperty, so its JSON key is Command, unlike the short keys on the
        /// other members.
        /// </summary>
        public SoundCommand Command { get; set; } = SoundCommand.Play;

        [JsonProperty("ch")]
        public int Channel { get; set; } = 0;

        [JsonProperty("sd")]
        public byte[] SoundData { get; set; }

        [JsonProperty("url")]
        public string SoundUrl { get; set; }


        [JsonProperty("start")]
        public int StartTime { get; set; } = 0;

        [JsonProperty("end")]
        public int EndTime { get; set; } = 0;

        [JsonProperty("lp")]
        public bool Loop { get; set; } = false;
    }
}
