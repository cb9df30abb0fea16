/*
 * Plain data holder for a handle type, a nickname, icon ids, money, and friend and shield fields.
 * The constructor starts the icon id list empty.
 */
using System.Collections.Generic;

    public class UIInformData
    {
        public HandleType type;
        public string nick;
        public List<int> iconIDList;
        public bool isWanted;

        public int money;

        public bool isFriend;

        public string tag;

        public string parentFriendName;

        public int shieldNum;

        public UIInformData()
        {
            iconIDList = new List<int>();
        }
    }
