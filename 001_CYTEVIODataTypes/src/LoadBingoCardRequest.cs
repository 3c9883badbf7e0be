/*
 * Pairs bingo patterns with a card URL; BingoPattern comes from BingoCard through a static using.
 */
using static CYTEVIO.DataTypes.Bingo.BingoCard;

namespace CYTEVIO.DataTypes
{
	public class LoadBingoCardRequest
	{
		public BingoPattern[] Patterns { get; set; }
		public string CardUrl { get; set; }
	}

}
