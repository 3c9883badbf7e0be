/*
 * Wraps a string array of tickets, which is null unless assigned.
 */
namespace CYTEVIO.DataTypes
{
    public class UpdateTicketsRequest
    {
        public string[] Tickets { get; set; }
    }
}
