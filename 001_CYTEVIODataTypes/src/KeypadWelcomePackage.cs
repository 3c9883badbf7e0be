/*
 * Bundles branding, a token, the assigned keypad, the current question, hidden answers, a chat
 * flag and bingo data. A static using brings the nested types of BingoCard into scope.
 */
using static CYTEVIO.DataTypes.Bingo.BingoCard;

namespace CYTEVIO.DataTypes
{
    public class KeypadWelcomePackage
    {
        public DeviceBranding Branding { get; set; }

        public string Token { get; set; }

        public int AssignedKeypad { get; set; } = 0;    // 0 -> Unassigned, anything else -> Assigned keypad

        public QuestionSummary CurrentQuestion { get; set; }
        public int[] HiddenAnswers { get; set; }
        public bool SupportsChat { get; set; }
        public string BingoCardUrl { get; set; }
        public BingoPattern[] BingoPatterns { get; set; }
    }
}
