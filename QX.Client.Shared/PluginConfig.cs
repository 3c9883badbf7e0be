namespace QX.Client.Shared
{
    /// <summary>
    /// A named configuration of a plugin; the name identifies it when the plugin starts.
    /// </summary>
    public class PluginConfig
    {
        public string Name { get; set; }
    }
}
