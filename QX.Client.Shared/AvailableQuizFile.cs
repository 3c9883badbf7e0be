using System;

namespace QX.Client.Shared
{
    /// <summary>
    /// A quiz the quiz center can run.
    /// </summary>
    public class AvailableQuizFile
    {
        public string Name { get; set; }
        public string Path { get; set; }
        public DateTime TimeStamp { get; set; }
    }
}
