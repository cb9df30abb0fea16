// Stand-in for the game's server, the gift codes: code/reward/, a code that the server keeps gives its reward once to each
// player (added to what the player holds; the reply's fields are the new totals, as BonusExchangePanel's reward reads them);
// a code used before is refused with 1, one the server doesn't keep with -1, the client's codes for "exchanged" and "invalid".
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServer
{
    public sealed partial class Player
    {
        public readonly HashSet<string> CodesUsed = new HashSet<string>();
    }

    public static class Codes
    {
        public const int Used = 1, Unknown = -1;

        // Each code and its reward: money or energy, never diamonds (they are bought)
        public static readonly Dictionary<string, string> Rewards = new Dictionary<string, string> { { "ISLAND1000", "money:1000" } };

        [Cgi("code/reward/")]
        public static JsonObject Reward(Request request, Player player)
        {
            string code = request["code"], reward;
            if (!Rewards.TryGetValue(code, out reward)) return Reply.Refused(Unknown);
            if (!player.CodesUsed.Add(code)) return Reply.Refused(Used);
            return player.Grant(Activities.Reward(reward), Reply.Ok());
        }
    }
}
