// Stand-in for the game's server, chat: chatPlay/join, the match chat room the client joins on the chat service (RoomChatMgr),
// one room for the players of each island.
using System.Text.Json.Nodes;

namespace GameServer
{
    public static class Chat
    {
        [Cgi("chatPlay/join")]
        public static JsonObject JoinMatchRoom(Request request, Player player)
        {
            JsonObject reply = Reply.Ok();
            reply["roomId"] = "match-" + player.IslandId;
            return reply;
        }
    }
}
