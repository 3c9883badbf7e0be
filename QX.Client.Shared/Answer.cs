namespace QX.Client.Shared
{
    /// <summary>
    /// One answer of a question, marked when it is a correct one.
    /// </summary>
    public class Answer
    {
        public string Text { get; set; }
        public bool Correct { get; set; }
    }
}
