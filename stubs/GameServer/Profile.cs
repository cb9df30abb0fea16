// Stand-in for the game's server, the player's profile: userinfo/update, a new picture ("cur_pic", a head's id) and, where
// the form carries one, a new nick ("name"; an empty one is refused).
using System.Text.Json.Nodes;

namespace GameServer
{
    public static class Profile
    {
        const int EmptyName = -1;

        [Cgi("userinfo/update")]
        public static JsonObject Update(Request request, Player player)
        {
            if (request.Form.ContainsKey("name"))
            {
                if (request["name"].Trim().Length == 0) return Reply.Refused(EmptyName);
                player.Name = request["name"];
            }
            player.Head = request.Int("cur_pic", player.Head);
            return Reply.Ok();
        }
    }
}
