/*
 * Tests of the game's chat manager (MyChatMgr and RoomChatMgr), with a second chat client logged
 * in as the server's second player to send messages the game then receives. Each test starts its
 * own game session through StartChat or TestGameSession.Start and disposes it with using, so the
 * server lasts only as long as the test. Messages go out through Send, whose ext field carries the
 * sender's nick, and the tests wait on EngineLoop until the game's lists show them. The last two
 * tests cover the personal chat records file at RecordsPath, which is written on quit and read at
 * chat login.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using GameServer;
using LitJson;
using NetworkTestKit;
using UnityEngine;
using UnityEngine.Events;
using Xunit;
using YIMEngine;

public class ChatTests
{
    // Logs the game in with its friend, the server's second player, loaded through the game's HTTP, then joins chat as
    // GameController's OnGameStart does; the server hands out the match room of the player's island.
    private static Server StartChat()
    {
        // The game's own chat client is logged out first, so the chat login that Init starts below
        // begins from a logged-out client.
        IMAPI.Instance().Logout();
        Server server = TestGameSession.Start();
        // The records file is removed so that personal chats saved by an earlier test, such as the
        // one that quits the game, are not loaded into this test's lists.
        File.Delete(RecordsPath);
        EventCenter.Invoke("GameStart");
        MyChatMgr.instance.Init(JsonMapper.ToObject("{\"id\":\"world-7\",\"region\":\"us\",\"sex\":\"f\"}"));
        // Both the friend list and the world room must be ready: the tests that follow send to the
        // world room and read friend-linked personal lists.
        Assert.True(EngineLoop.RunUntil(() => MonoSingleton<FriendMgr>.Instance.IsFriendDataBack
            && MyChatMgr.instance.IsJoinRoomSucc(MyChatMgr.RoomType.global), 300));
        return server;
    }

    private static string RecordsPath
    {
        // One records file per uid, so a second session of the same player finds the file the
        // first one wrote.
        get { return Path.Combine(Application.persistentDataPath, Global.userData.uid + ".data"); }
    }

    // The second player's client: a chat user of the same service, sending what the game's ProcessMsg produces.
    private static IMAPI Second(Server server)
    {
        IMAPI second = new IMAPI();
        second.Init("key", "secret");
        // The login id is the second player's uid, which is why received messages carry that uid
        // as senderID.
        second.Login(server.Players.Second.Uid.ToString(), "password", string.Empty);
        return second;
    }

    private static void Send(IMAPI from, string to, ChatType type, string text)
    {
        // Every message carries the same ext, so the nick the game shows and stores is always
        // "Second".
        string ext = Utils.EncodeChatData("{\"nick\":\"Second\",\"sex\":\"m\",\"recordTime\":1700000000}");
        ulong requestId = 0;
        // The text is placed in the JSON without escaping, so callers pass plain words with no
        // quotes or backslashes.
        Assert.Equal(ErrorCode.Success, from.SendTextMessage(to, type, "{\"msg\":\"" + text + "\",\"ext\":\"" + ext + "\"}", ref requestId));
    }

    [Fact]
    public void RoomAndPrivateMessagesFromAnotherPlayerLandInTheChatLists()
    {
        using (Server server = StartChat())
        {
            IMAPI second = Second(server);
            int uid = server.Players.Second.Uid;
            second.JoinChatRoom("world-7");
            Send(second, "world-7", ChatType.ChatType_ChatRoom, "hello room");
            Send(second, Global.userData.uid.ToString(), ChatType.ChatType_PersonalChat, "hi there");
            MyChatMgr chat = MyChatMgr.instance;
            Assert.True(EngineLoop.RunUntil(() => chat.GetRoomChatCount(MyChatMgr.RoomType.global) == 1
                && chat.GetPersonalChatList(uid).Count == 1, 30));
            second.Logout();

            GlobalChatMsg room = chat.GetRoomMsg(MyChatMgr.RoomType.global, 0);
            Assert.Equal(uid, room.senderID);
            Assert.Equal("hello room", room.msg);
            Assert.Equal("Second", room.nick);
            ChatMsg personal = chat.GetPersonalChatList(uid)[0];
            Assert.Equal(uid, personal.senderID);
            Assert.Equal("hi there", personal.msg);
            // A personal message from someone else leaves that conversation marked as having a new
            // message.
            Assert.True(chat.PersonalChatHasNewMsg(uid));
        }
    }

    // Opening the chat window trims the world room to its limit (200), keeping the newest messages
    [Fact]
    public void OpeningTheChatKeepsTheNewestWorldMessagesWhenTheRoomHoldsMoreThanTheLimit()
    {
        using (Server server = StartChat())
        {
            IMAPI second = Second(server);
            second.JoinChatRoom("world-7");
            // 202 is two more than the room limit of 200, so the trim has something to drop.
            for (int i = 0; i < 202; i++)
                Send(second, "world-7", ChatType.ChatType_ChatRoom, "m" + i);
            MyChatMgr chat = MyChatMgr.instance;
            Assert.True(EngineLoop.RunUntil(() => chat.GetRoomChatCount(MyChatMgr.RoomType.global) == 202, 60));
            second.Logout();

            chat.CleanGlobalMsgOnOpen();     // as UIMyChat does when it shows the world room
            Assert.Equal(200, chat.GetRoomChatCount(MyChatMgr.RoomType.global));
            // 202 messages m0 to m201, minus the oldest 2, leave m2 as the first kept and m201 as
            // the last.
            Assert.Equal("m2", chat.GetRoomMsg(MyChatMgr.RoomType.global, 0).msg);
            Assert.Equal("m201", chat.GetRoomMsg(MyChatMgr.RoomType.global, 199).msg);
        }
    }

    [Fact]
    public void AfterChatLoginTheGameJoinsTheMatchRoomTheServerGivesAndEventsTravelThroughIt()
    {
        using (Server server = StartChat())
        {
            RoomChatMgr room = MonoSingleton<RoomChatMgr>.Instance;
            Assert.True(EngineLoop.RunUntil(() => !room.IsRequestingRoom && MyChatMgr.instance.IsJoinRoomSucc(MyChatMgr.RoomType.match), 300));
            string roomId = "match-" + server.Players.Find(Global.userData.uid).IslandId;
            int uid = server.Players.Second.Uid;
            Assert.Equal(roomId, MyChatMgr.instance.GetRoomId(MyChatMgr.RoomType.match));
            // Joining the room adds the player's own join message before any other event, so index
            // 0 is that join.
            Assert.Equal(GlobalChatMsg.MatchMsgType.join, room.GetMessage(0).matchMsgType);      // the player's own join

            // The seats and the panel hear of each event in the room: another player's wheel rolling
            // a steal, which brings his seat, and this player's own, as the steal controller sends it.
            List<GlobalChatMsg> events = new List<GlobalChatMsg>();
            // Events are collected as they are raised, so their order can be checked afterwards.
            UnityAction<object> heard = msg => events.Add((GlobalChatMsg)msg);
            EventCenter.AddListener("RoomChatNewMsg", heard);
            try
            {
                IMAPI second = Second(server);
                second.JoinChatRoom(roomId);
                Send(second, roomId, ChatType.ChatType_ChatRoom, RoomChatSystemMsgHelper.GetContent(GlobalChatMsg.MatchMsgType.rollSteal));
                Assert.True(EngineLoop.RunUntil(() => room.chaterList.Count == 1, 30));
                second.Logout();
                room.SendSystemMessage(GlobalChatMsg.MatchMsgType.cashKing);
            }
            finally
            {
                // The listener is removed in finally so that a failed wait does not leave it
                // collecting events in later tests.
                EventCenter.RemoveListener("RoomChatNewMsg", heard);
            }
            Assert.Equal(uid, room.chaterList[0].uid);
            // Join messages, the second player's included, are dropped so that only the two events
            // under test remain, in the order they were heard.
            events.RemoveAll(msg => msg.matchMsgType == GlobalChatMsg.MatchMsgType.join);
            Assert.Equal(new[] { uid, Global.userData.uid }, events.ConvertAll(msg => msg.senderID));
            Assert.Equal(new[] { GlobalChatMsg.MatchMsgType.rollSteal, GlobalChatMsg.MatchMsgType.cashKing }, events.ConvertAll(msg => msg.matchMsgType));
        }
    }

    [Fact]
    public void PrivateChatRecordsWrittenOnQuitAreReadBackAtTheNextLogin()
    {
        using (Server server = StartChat())
        {
            IMAPI second = Second(server);
            int uid = server.Players.Second.Uid;
            Send(second, Global.userData.uid.ToString(), ChatType.ChatType_PersonalChat, "see you");
            Assert.True(EngineLoop.RunUntil(() => MyChatMgr.instance.personalChatCount == 1, 30));
            second.Logout();
            // Quitting is what writes the records file, so the wait below is on the file
            // appearing.
            Application.Quit();
            Assert.True(EngineLoop.RunUntil(() => File.Exists(RecordsPath), 10));

            // The same server is reused, so the uid and the second player's record stay the same
            // in the new session.
            TestGameSession.Start(server);
            MyChatMgr.instance.Init(JsonMapper.ToObject("{\"id\":\"world-7\"}"));
            Assert.True(EngineLoop.RunUntil(() => MyChatMgr.isChatLoginSucc, 10));
            PersonalChatRecord record = MyChatMgr.instance.GetPersonalChatByUID(uid);
            Assert.Equal("Second", record.nick);
            Assert.Equal("see you", record.msgs[0].msg);
            Assert.Equal(uid, record.msgs[0].senderID);
        }
    }

    [Serializable]
    public sealed class Gadget
    {
        /// <summary>
        /// A static flag set by the deserialization callback, so the test can see whether a Gadget
        /// was ever rebuilt from a file.
        /// </summary>
        public static bool made;

        [OnDeserialized]
        private void Made(StreamingContext context)
        {
            made = true;
        }
    }

    [Fact]
    public void RecordFilesWithForeignTypesOrBrokenBytesAreRefusedAndLeaveNoRecords()
    {
        using (TestGameSession.Start())
        {
            IMAPI.Instance().Logout();
            MyChatMgr.instance.Init(JsonMapper.ToObject("{\"id\":\"world-7\"}"));
            Assert.True(EngineLoop.RunUntil(() => MyChatMgr.isChatLoginSucc, 10));
            MyChatMgr chat = MyChatMgr.instance;

            object valid = new List<PersonalChatRecord> { new PersonalChatRecord(new FriendData(2002)) };
            // A valid list follows each bad file, so each refusal has to clear the one record
            // loaded just before it, not just leave an empty list empty.
            foreach (object content in new[] { valid, new Gadget(), valid, new List<Gadget> { new Gadget() }, valid, "broken" })
            {
                using (FileStream fs = new FileStream(RecordsPath, FileMode.Create))
                {
                    if (content is string)
                    {
                        // Eight raw bytes rather than a serialized object, standing for a damaged
                        // file.
                        fs.Write(new byte[] { 0, 1, 0, 0, 0, 255, 255, 255 }, 0, 8);
                    }
                    else
                    {
                        new BinaryFormatter().Serialize(fs, content);
                    }
                }
                // OnLogin is called directly to read the file again without a new session.
                chat.OnLogin(ErrorCode.Success, Global.userData.uid.ToString());
                // Only the valid list gives its one record; every other file must leave none.
                Assert.Equal(content == valid ? 1 : 0, chat.personalChatCount);
            }
            // No Gadget was ever deserialized, including the one inside the list.
            Assert.False(Gadget.made);
        }
    }
}
