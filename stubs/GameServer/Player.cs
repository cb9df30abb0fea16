// Stand-in for the game's server, its players: one for each account (the login's openid), made at its first login and kept in
// memory, each with its own uid. This file holds what every request reads (the account, the session's keys, the purse); each
// area's file adds its own state to the partial class.
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServer
{
    public sealed partial class Player
    {
        public readonly string Account;
        public readonly int Uid;
        public string Name = string.Empty, Sex = string.Empty, Picture = string.Empty;
        public int Head = 1;
        // The session's keys, new at each login: the body key (the reply's "secret"), the push socket's key and the session key
        public string Secret, Mtkey, Skey;
        public string DeviceToken;
        public long Money = 10000;
        public int Diamond;
        // The items the player holds by their reply names ("heart", "fish", ...); a missing one is none
        public readonly Dictionary<string, long> Props = new Dictionary<string, long>();

        public Player(string account, int uid)
        {
            Account = account;
            Uid = uid;
            DeviceToken = Server.Digest("device:" + account);
        }

        public JsonObject PropsJson()
        {
            JsonObject props = new JsonObject();
            foreach (KeyValuePair<string, long> prop in Props) props[prop.Key] = prop.Value;
            return props;
        }

        public void NewSession()
        {
            Secret = Server.Digest(Guid.NewGuid().ToString());
            Mtkey = Server.Digest(Guid.NewGuid().ToString());
            Skey = Server.Digest(Guid.NewGuid().ToString());
        }
    }

    public sealed class Accounts
    {
        private const int FirstUid = 10001;

        private readonly Dictionary<string, Player> m_byAccount = new Dictionary<string, Player>();
        private readonly List<Player> m_byUid = new List<Player>();

        // A second player the server keeps from its start, there to be a friend, a union member, a rank, a chat partner and
        // a target for the player who signs in, with the dungeon open and a boss of his running, there to be invited and helped
        public readonly Player Second;

        public Accounts()
        {
            bool isNew;
            Second = SignIn("second-player", out isNew);
            Second.Name = "Second";
            for (int i = 0; i < Player.BuildingCount; i++) Second.Levels[i] = Player.BuildingMaxLevel;
            Second.OpenFunctions.Add("dungeon");
            Dungeon.Summon(Second);
            Second.NewSession();
        }

        public IEnumerable<Player> All
        {
            get { return m_byUid; }
        }

        public Player Find(int uid)
        {
            int index = uid - FirstUid;
            return index >= 0 && index < m_byUid.Count ? m_byUid[index] : null;
        }

        public Player Find(string account)
        {
            Player player;
            return m_byAccount.TryGetValue(account, out player) ? player : null;
        }

        // The account's player, made at its first login
        public Player SignIn(string account, out bool isNew)
        {
            Player player = Find(account);
            isNew = player == null;
            if (isNew)
            {
                player = new Player(account, FirstUid + m_byUid.Count);
                m_byAccount[account] = player;
                m_byUid.Add(player);
            }
            return player;
        }
    }
}
