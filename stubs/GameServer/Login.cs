// Stand-in for the game's server, sign-in: game/login/ (what UserData.Parse, IslandData.Parse, GameController.OnLoginSuccess and
// LoginMgr read) for the account of the login's openid, and the plain appUpdate/check/. A new player starts past the newbie
// guide (guide 0): its steps are the client's own (NoviceGuide, with the step table it reads from Resources/GuideConfig,
// which doesn't ship; a "guideInfo" would add the server's part of five steps), and the client can't run them without it.
using System;
using System.Text.Json.Nodes;

namespace GameServer
{
    public static class Login
    {
        [Cgi("game/login/")]
        public static JsonObject SignIn(Request request, Player unused)
        {
            string openid = request["openid"];
            if (openid.Length == 0) return Reply.Refused(-1);
            bool isNew;
            Player player = request.Players.SignIn(openid, out isNew);
            if (isNew)
            {
                player.Name = request["name"];
                player.Sex = request["gender"];
                player.Picture = request["pictureLarge"];
                Friends.MakeFriends(player, request.Players.Second);
            }
            if (request["deviceToken"].Length > 0) player.DeviceToken = request["deviceToken"];
            player.NewSession();

            // The files' roots are this server, as the client reached it
            string root = "http://" + request.Headers["Host"] + "/";
            JsonObject reply = Reply.Ok();
            reply["uid"] = player.Uid;
            reply["name"] = player.Name;
            reply["cur_pic"] = player.Head;
            reply["fbpic"] = player.Picture;
            reply["secret"] = player.Secret;
            reply["mtkey"] = player.Mtkey;
            reply["skey"] = player.Skey;
            reply["deviceToken"] = player.DeviceToken;
            reply["BRODACAST_URL"] = new JsonArray();
            reply["guide"] = player.Guide;
            reply["guideMark"] = player.GuideMarks;
            reply["money"] = player.Money;
            reply["diamond"] = player.Diamond;
            reply["props"] = player.PropsJson();
            reply["miniProtect"] = Props.MiniProtect(player);
            reply["vipReward"] = player.IsVip && player.VipRewardedOn != DateTime.Today ? 1 : 0;
            reply["planetCount"] = player.MaxIslandId;
            reply["planet"] = player.PlanetJson();
            reply["planetConfig"] = Islands.Config(player.IslandId);
            reply["nextShareReward"] = Islands.ShareReward(player.IslandId);
            reply["zhuanpan"] = player.WheelJson();
            reply["MagicWheel"] = player.SuperWheelJson();
            reply["bit2"] = player.FunctionBits();
            reply["inviteNum"] = player.InviteJson();
            reply["family"] = player.Union != null ? player.Union.Id : 0;
            reply["chat"] = new JsonObject { ["id"] = "world", ["sex"] = player.Sex };
            reply["timezone"] = (int)TimeZoneInfo.Local.GetUtcOffset(DateTime.UtcNow).TotalHours;
            reply["APP_ROOT"] = root + Server.AppRoot;
            reply["CDN_ROOT"] = root + Server.CdnRoot;
            reply["AssetBundles"] = Server.SignedName("AssetBundlesConfig");
            reply["functionUnlock"] = Server.SignedName("functionUnlock");
            reply["MagicTili"] = Server.SignedName("magicTili");
            reply["MagicMoney"] = Server.SignedName("magicMoney");
            reply["MagicAttack"] = Server.SignedName("magicAttack");
            reply["mapConfig"] = Server.SignedName("mapConfig");
            return reply;
        }

        // The running version is the newest: the answer is the version the client sent
        [Cgi("appUpdate/check/")]
        public static JsonObject CheckUpdate(Request request, Player player)
        {
            JsonObject reply = Reply.Ok();
            reply["version"] = request["_version"];
            reply["minVersion"] = request["_version"];
            return reply;
        }
    }
}
