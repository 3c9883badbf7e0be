namespace CYTEVIO.DataTypes
{
    /// <summary>
    /// A line of text the server asks a client to show.
    /// </summary>
    public class TextMessage
    {
        public string Message { get; set; }
    }
}
