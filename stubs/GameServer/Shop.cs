// Stand-in for the game's server, the shop: paycenter/list/, the packs of money, energy and diamonds, the props (the cards, the
// mini shield, the fish and the quick purchase's props, Props.ShopItems), the VIP card and the first purchase offer's pack as
// PaymentData reads them, and paycenter/midasPay/, a money or energy pack or a prop bought with diamonds. Money packs grow with
// the player's island; diamonds, the VIP card and the first purchase offer are bought with real money, which the billing
// stand-in never takes.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
    public static class Shop
    {
        // The client's ShopType codes
        private const int Money = 1, Energy = 2, Prop = 5, Diamond = 100, Vip = 101, FirstPay = 102;
        // The client's code for a product that is not on sale
        private const int NotOnSale = -15102;

        [Cgi("paycenter/list/")]
        public static JsonObject List(Request request, Player player)
        {
            JsonArray money = new JsonArray(), energy = new JsonArray(), diamonds = new JsonArray();
            int[] diamondPacks = { 60, 300, 680 }, diamondPrices = { 6, 30, 68 };
            for (int i = 0; i < 3; i++)
            {
                int cost = 5 * (i + 1) * (i + 1);
                money.Add(Item("money_" + (i + 1), Money, 20000L * player.IslandId * (i + 1) * (i + 1), cost));
                energy.Add(Item("tili_" + (i + 1), Energy, 10 * (i + 1) * (i + 1), cost));
                diamonds.Add(Item("diamond_" + diamondPacks[i], Diamond, diamondPacks[i], diamondPrices[i]));
            }
            // The VIP card: 30 days
            diamonds.Add(new JsonObject { ["pid"] = "vip_30", ["buyType"] = Vip, ["buyItem"] = new JsonObject { ["vip"] = 30 }, ["price"] = "30" });
            // The props: the cards, the mini shield, a pack of fish and the quick purchase's props
            JsonArray items = Props.ShopItems();
            JsonObject reply = Reply.Ok();
            // The first purchase offer (UIFirstPay): money and energy for real money
            JsonArray other = new JsonArray { new JsonObject { ["pid"] = "firstPay_6", ["buyType"] = FirstPay, ["buyMoney"] = 100000, ["buyTili"] = 50, ["price"] = "6" } };
            reply["list"] = new JsonObject { ["money"] = money, ["tili"] = energy, ["diamond"] = diamonds, ["other"] = other, ["item"] = items };
            return reply;
        }

        // An order of a product that billing sells by a goods token (the VIP card): the token's URL for the product
        [Cgi("paycenter/order/")]
        public static JsonObject Order(Request request, Player player)
        {
            if (request["pid"].Length == 0) return Reply.Refused(NotOnSale);
            JsonObject reply = Reply.Ok();
            reply["tokenUrl"] = "goods?pid=" + request["pid"] + "&token=" + Server.Digest(request["pid"] + player.Uid + player.Secret);
            return reply;
        }

        // "count" packs or props for their price in diamonds; the reply's fields are the player's new totals
        [Cgi("paycenter/midasPay/")]
        public static JsonObject Trade(Request request, Player player)
        {
            JsonObject list = (JsonObject)List(request, player)["list"];
            JsonObject item = list["money"].AsArray().Concat(list["tili"].AsArray()).Concat(list["item"].AsArray()).Cast<JsonObject>().FirstOrDefault(i => (string)i["pid"] == request["pid"]);
            int count = request.Int("count", 1), price = item == null ? 0 : int.Parse((string)item["price"]) * count;
            if (item == null || count < 1) return Reply.Refused(NotOnSale);
            if (price > player.Diamond) return Reply.Refused(-1);
            player.Diamond -= price;
            JsonObject reply = Reply.Ok();
            reply["diamond"] = player.Diamond;
            JsonObject bought = new JsonObject();
            if ((int)item["buyType"] == Prop)
                foreach (KeyValuePair<string, JsonNode> prop in item["buyItem"].AsObject()) bought[prop.Key] = long.Parse(prop.Value.ToJsonString()) * count;
            else
                bought[(int)item["buyType"] == Money ? "money" : "tili"] = (long)item["buyNum"] * count;
            return player.Grant(bought, reply);
        }

        private static JsonObject Item(string pid, int buyType, long buyNum, int price)
        {
            return new JsonObject { ["pid"] = pid, ["buyType"] = buyType, ["buyNum"] = buyNum, ["price"] = price.ToString() };
        }
    }
}
