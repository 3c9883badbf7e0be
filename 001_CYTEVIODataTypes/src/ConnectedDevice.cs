/*
 * Describes one connected device as a flat record of device id, nickname, connection time, user
 * Guid, jingle, ticket and group. Newtonsoft.Json writes each field under a one-letter key.
 */
using System;

using Newtonsoft.Json;

namespace CYTEVIO.DataTypes
{
    public class ConnectedDevice
    {
        [JsonProperty("d")]
        public int DeviceId { get; set; }

        [JsonProperty("n")]
        public string NickName { get; set; }

        [JsonProperty("c")]
        public DateTime ConnectAt { get; set; }

        [JsonProperty("u")]
        public Guid UserId { get; set; }

        [JsonProperty("j")]
        public string Jingle { get; set; }

        [JsonProperty("t")]
        public string Ticket { get; set; }

        [JsonProperty("g")]
        public string Group { get; set; }
    }
}
