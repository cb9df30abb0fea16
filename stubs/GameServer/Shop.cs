// Stand-in for the game's server, the shop: paycenter/list/, the packs of money, energy and diamonds and the props' cards
// (Props.ShopItems) as PaymentData reads them.
// Money packs grow with the player's island; diamonds are bought with real money, which the billing stand-in never takes.
using System.Text.Json.Nodes;

namespace GameServer
{
    public static class Shop
    {
        // The client's ShopType codes
        private const int Money = 1, Energy = 2, Diamond = 100;

        [Cgi("paycenter/list/")]
        public static JsonObject List(Request request, Player player)
        {
            JsonArray money = new JsonArray(), energy = new JsonArray(), diamonds = new JsonArray();
            int[] diamondPacks = { 60, 300, 680 }, diamondPrices = { 6, 30, 68 };
            for (int i = 0; i < 3; i++)
            {
                int cost = 10 * (i + 1) * (i + 1);
                money.Add(Item("money_" + (i + 1), Money, 20000L * player.IslandId * (i + 1) * (i + 1), cost));
                energy.Add(Item("tili_" + (i + 1), Energy, 10 * (i + 1) * (i + 1), cost));
                diamonds.Add(Item("diamond_" + diamondPacks[i], Diamond, diamondPacks[i], diamondPrices[i]));
            }
            JsonObject reply = Reply.Ok();
            reply["list"] = new JsonObject { ["money"] = money, ["tili"] = energy, ["diamond"] = diamonds, ["other"] = new JsonArray(), ["item"] = Props.ShopItems() };
            return reply;
        }

        private static JsonObject Item(string pid, int buyType, long buyNum, int price)
        {
            return new JsonObject { ["pid"] = pid, ["buyType"] = buyType, ["buyNum"] = buyNum, ["price"] = price.ToString() };
        }
    }
}
