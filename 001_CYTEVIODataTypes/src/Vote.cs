/*
 * Pairs a device number with a vote value kept as a string.
 */
namespace CYTEVIO.DataTypes
{
    public class Vote
    {
        public int Device { get; set; }
        public string Value { get; set; }
    }
}
