/*
 * Bundles keypad registration data: a pin, a user Guid, a nickname, the client kind, a ticket, a
 * group, a protocol version and a locale. Each field sits under a short JSON key.
 */
using Newtonsoft.Json;
using System;

namespace CYTEVIO.DataTypes
{
    public class KeypadRegistration
    {
        [JsonProperty("p")]
        public string Pin { get; set; }
        [JsonProperty("uid")]
        public Guid UserId { get; set; }
        [JsonProperty("nn")]
        public string NickName { get; set; }
        [JsonProperty("c")]
        public Client ClientType { get; set; }
        [JsonProperty("t")]
        public string Ticket { get; set; }
        [JsonProperty("g")]
        public string Group { get; set; }

        [JsonProperty("pv")]
        public int ProtocolVersion { get; set; }

        [JsonProperty("lc")]
        public string Locale { get; set; }

        /// <summary>
        /// Unknown is explicitly 0, so an unset or missing value reads as Unknown. Browser is 1 and
        /// App is 2.
        /// </summary>
        public enum Client
        {
            Unknown = 0,
            Browser,
            App,
        }
    }
}
