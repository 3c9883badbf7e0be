using System;

namespace QX.Client.Shared
{
    /// <summary>
    /// A contestant: name, keypad number and score; a paused player is not Enabled.
    /// </summary>
    public class Player
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public int Keypad { get; set; }
        public int Score { get; set; }
        public bool Enabled { get; set; }
    }
}
