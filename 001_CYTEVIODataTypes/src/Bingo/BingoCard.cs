namespace CYTEVIO.DataTypes.Bingo
{
    /// <summary>
    /// A bingo card and the patterns that win on it; no member is read yet.
    /// </summary>
    public class BingoCard
    {
        public class BingoPattern
        {
        }
    }
}
