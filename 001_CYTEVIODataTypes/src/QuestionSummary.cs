namespace CYTEVIO.DataTypes
{
    /// <summary>
    /// The question a keypad catches up with when it joins; no member is read yet.
    /// </summary>
    public class QuestionSummary
    {
    }
}
