/*
 * Holds one slide's data for the remote's question list: its kind, position, text, answers and
 * media flags. RemoteControlProtocol builds an array of these from the welcome's XML and then sets
 * Current and Done itself whenever the server moves to another question.
 */
namespace QX.Client.Shared
{
    /// <summary>
    /// One slide of the quiz as the remote lists it; the welcome carries an XmlSerializer array of these.
    /// </summary>
    public class Question
    {
        public SlideType Type { get; set; }
        public int Index { get; set; }
        public int? QuestionIndex { get; set; }
        public string Text { get; set; }
        public bool HasQuestion { get; set; }
        public string Notes { get; set; }
        public string CorrectAnswer { get; set; }
        /// <summary>
        /// Both arrays start empty rather than null.
        /// </summary>
        public Answer[] Answers { get; set; } = new Answer[0];
        public string[] DisplayableAnswers { get; set; } = new string[0];
        public CorrectAnswersModeEnum CorrectAnswersMode { get; set; }
        /// <summary>
        /// RemoteControlProtocol.MarkCurrent sets these two: Current on the slide at the current
        /// position, Done on every slide before it.
        /// </summary>
        public bool Current { get; set; }
        public bool Done { get; set; }
        public bool HasSound { get; set; }
        public bool HasVideo { get; set; }
        public byte[] Thumbnail { get; set; }

        public enum SlideType
        {
            None,
            ElenenPlus,
            MillionnaireExtra,
            HeadsUp,
            PointsFor,
            PointsTo,
            Match,
            FinalRoundQuestion,
            Pass,
            FreezeFrame,
            Steal,
            GoForAll,
            SheepsAreMiles
        }

        public enum CorrectAnswersModeEnum
        {
            SingleChoice,
            ConditionalChoice,
            MultipleChoice
        }
    }
}
