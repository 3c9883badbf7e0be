/*
 * Links a connection id and a user Guid to a keypad number, a nickname, a ticket and a group, each
 * under a short JSON key.
 */
using System;

using Newtonsoft.Json;

namespace CYTEVIO.DataTypes
{
    public class RegisteredKeypad
    {
        [JsonProperty("co")]
        public string ConnectionId { get; set; }

        /// <summary>
        /// The JSON key is cl, so JSON readers must look up cl for the user Guid.
        /// </summary>
        [JsonProperty("cl")]
        public Guid UserId { get; set; }
        [JsonProperty("kp")]
        public int Keypad { get; set; }
        [JsonProperty("nn")]
        public string NickName { get; set; }

        [JsonProperty("tk")]
        public string Ticket { get; set; }

        [JsonProperty("g")]
        public string Group { get; set; }
    }
}
