// The stand-in for the game's server: what it keeps about one player (by longId), in memory.
using System.Collections.Generic;

namespace GameServer
{
	public class Player
	{
		public string LongId, UserId;
		public int Chapitre = 1, Scene = 1, Phrase = 1, ChapitreReached = 1, Influence;
		public int Energie, EnergieBonus;
		public Dictionary<string, string> Tokens = new Dictionary<string, string>();
		public List<string> Images = new List<string>();
		public string MiniGameDay = "", VideoDay = "";
		public int WheelPartie, WheelGain;
		public long WheelDeadline, WheelNext;
		public string Parrain = "", FacebookId = "", Churn = "";
		public int LastActu, Pastille = 1;
		public bool FreeBuyUsed, PromoBought;
		public long PromoEnd;
		public HashSet<string> SecretPaid = new HashSet<string>();
		public List<string> BankErrors = new List<string>();
		public HashSet<string> Receipts = new HashSet<string>();
	}
}
