/*
 * Holds a token and a protocol version, with no JSON key attributes.
 */
namespace CYTEVIO.DataTypes
{
    public class RemoteControlRegistration
    {
        public string Token { get; set; }
        public int ProtocolVersion { get; set; }
    }
}
