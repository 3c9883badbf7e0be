namespace QX.Client.Shared
{
    /// <summary>
    /// What the quiz center sends a remote that registers with it.
    /// </summary>
    public class QuizCenterWelcomePackage
    {
        public AvailableQuizFile[] AvailableQuizFiles { get; set; } = new AvailableQuizFile[0];
        public string[] Zones { get; set; } = new string[0];
        public Plugin[] Plugins { get; set; } = new Plugin[0];
        public Player[] Players { get; set; } = new Player[0];
    }
}
