/*
 * Carries promotional image and video bytes, header and footer text, and a display time, each
 * under a short JSON key.
 */
using System;
using Newtonsoft.Json;

namespace CYTEVIO.DataTypes
{
    [Serializable]
    public class Promotion
    {
        /// <summary>
        /// Newtonsoft.Json writes byte arrays as base64 strings.
        /// </summary>
        [JsonProperty("id")]
        public byte[] ImageData { get; set; }
        [JsonProperty("vd")]
        public byte[] VidoData { get; set; }
        [JsonProperty("h")]
        public string Header { get; set; }
        [JsonProperty("f")]
        public string Footer { get; set; }
        [JsonProperty("dt")]
        public int DisplayTimeSec { get; set; }    // 0 = forever, 1 to N = intermediate display time
    }
}
