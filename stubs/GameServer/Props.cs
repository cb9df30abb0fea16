// Stand-in for the game's server, the props: the fun prop cards (mercy and police, which the player runs on itself, and the
// umbrella for a friend, which this stand-in keeps closed) as FunPropMgr and FunPropData read them: funWay/detail/ and
// funWay/use/; props/use/ (one of a held prop, the chat's speaker); and the cards the shop sells for diamonds.
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServer
{
    public sealed partial class Player
    {
        // When each running card ends (Unix seconds), by its reply name
        public readonly Dictionary<string, long> CardEnds = new Dictionary<string, long>();
    }

    public static class Props
    {
        // The cards in the client's FunPropType order, and whether each is open ("fwActive")
        public static readonly string[] Cards = { "mercy", "police", "umbrella" };
        private const string Open = "1|1|0";
        // How long a card runs (seconds), how many times it takes effect, its price in diamonds
        public const int CardTime = 8 * 3600, CardCount = 3, CardPrice = 20;

        [Cgi("funWay/detail/")]
        public static JsonObject Detail(Request request, Player player)
        {
            JsonObject reply = Reply.Ok();
            reply["fwActive"] = Open;
            foreach (string card in Cards) reply[card] = Card(player, card);
            return reply;
        }

        // A card the player holds starts running; one held by none, running already or closed is refused
        [Cgi("funWay/use/")]
        public static JsonObject UseCard(Request request, Player player)
        {
            string card = request["type"];
            int index = Array.IndexOf(Cards, card);
            if (index < 0 || Open.Split('|')[index] != "1" || Held(player, card) <= 0 || SecondsLeft(player, card) > 0) return Reply.Refused(-1);
            player.Props[card]--;
            player.CardEnds[card] = DateTimeOffset.UtcNow.ToUnixTimeSeconds() + CardTime;
            JsonObject reply = Reply.Ok();
            reply["fwActive"] = Open;
            reply["data"] = Card(player, card);
            return reply;
        }

        // One of a held prop is used up; the reply tells how many are left
        [Cgi("props/use/")]
        public static JsonObject Use(Request request, Player player)
        {
            string prop = request["type"];
            if (Held(player, prop) <= 0) return Reply.Refused(-1);
            player.Props[prop]--;
            JsonObject reply = Reply.Ok();
            reply[prop] = player.Props[prop];
            return reply;
        }

        // The shop's cards ("item", ShopType.Prop): one card each, for diamonds
        public static JsonArray ShopItems()
        {
            JsonArray items = new JsonArray();
            foreach (string card in Cards)
                items.Add(new JsonObject { ["pid"] = card + "_1", ["buyType"] = 5, ["price"] = CardPrice.ToString(), ["buyItem"] = new JsonObject { [card] = 1 } });
            return items;
        }

        // A card's state: running (FunPropStatus.Using, with the seconds left) or not (NotInUse), what one card gives
        private static JsonObject Card(Player player, string card)
        {
            long left = SecondsLeft(player, card);
            return new JsonObject { ["status"] = left > 0 ? 2 : 1, ["time"] = CardTime, ["count"] = CardCount, ["remain"] = left > 0 ? CardCount : 0, ["expire"] = left };
        }

        private static long SecondsLeft(Player player, string card)
        {
            long end;
            return player.CardEnds.TryGetValue(card, out end) ? Math.Max(0, end - DateTimeOffset.UtcNow.ToUnixTimeSeconds()) : 0;
        }

        private static long Held(Player player, string prop)
        {
            long held;
            return player.Props.TryGetValue(prop, out held) ? held : 0;
        }
    }
}
