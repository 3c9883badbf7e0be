/*
 * Holds a keypad number together with a name, a score and a group.
 */
using Newtonsoft.Json;

namespace CYTEVIO.DataTypes
{
    public class UpdateKeypadRequest
    {
        public int Keypad { get; set; }

        public string Name { get; set; }

        public int Score { get; set; }

        public string Group { get; set; }
    }
}
