/*
 * Describes the game's role setup: the maximum number of players, the number of teams and this
 * player's ID.
 */
using UnityEngine;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace BRIREREL
{
	public class BRIRERELGameRoleConfigParamValue : BRIRERELParamValue
	{
		private const int MaxPlayersSupported = 16;

		[JsonProperty]
		public int maxPlayer
		{
			get;
			set;
		}
		[JsonProperty]
		public int numberOfTeams
		{
			get;
			set;
		}
		[JsonProperty]
		public int playerID
		{
			get;
			set;
		}

		public BRIRERELGameRoleConfigParamValue()
		{
			// An object built in code, or from JSON that has no maxPlayer, keeps the limit of 16.
			this.maxPlayer = MaxPlayersSupported;
		}
	}
}
