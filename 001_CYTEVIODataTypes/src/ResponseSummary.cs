/*
 * Holds a response count for each answer alongside an array of labels.
 */
using Newtonsoft.Json;

namespace CYTEVIO.DataTypes
{
	public class ResponseSummary
    {
        public int[] ResponseCountPerAnswer { get; set; }
        public string[] Labels { get; set; }
    }
}
