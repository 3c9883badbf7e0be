using System;

namespace QX.Client.Shared
{
    /// <summary>
    /// A minigame the quiz player or quiz center can run, with its configurations and how players are chosen.
    /// </summary>
    public class Plugin
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public byte[] IconData { get; set; } = new byte[0];
        public PluginConfig[] Configs { get; set; } = new PluginConfig[0];
        public TeamSelectionMode SelectionMode { get; set; }

        public enum TeamSelectionMode
        {
            None,
            OnlySingleSelection,
            MultipleSelection
        }
    }
}
