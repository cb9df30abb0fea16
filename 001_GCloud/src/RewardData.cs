using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;

/// <summary>
/// The rewards of one reward package: single counts by property key in rewardDict, and pieces
/// and bird props by sub-item id. Show hands each reward to a display coroutine in order.
/// </summary>
public class RewardData
{
    private struct SubItem
    {
        public string key;
        public int subItemKey;
        public long num;
    }

    public Dictionary<string, long> rewardDict = new Dictionary<string, long>();
    /// <summary>
    /// The new totals of a total-value package, by property key.
    /// </summary>
    public Dictionary<string, long> totalDict = new Dictionary<string, long>();
    private List<SubItem> _subItems = new List<SubItem>();

    /// <summary>
    /// isTotalValue marks a package holding the player's new totals rather than the gains; the gain
    /// shown is then the total less what the player has now.
    /// </summary>
    public bool isTotalValue { get; private set; }

    public RewardData(JsonData json, bool isTotalValue)
    {
        this.isTotalValue = isTotalValue;
        if (json == null || !json.IsObject)
            return;

        List<string> names = new List<string>(PropertyNames.GetPropertyNames());
        foreach (string key in json.Keys)
        {
            if (!names.Contains(key))
                continue;

            if (key == PropertyNames.Piece || key == PropertyNames.ShotBirdProp)
            {
                JsonData items = json[key];
                if (items == null || !items.IsObject)
                    continue;
                foreach (string id in items.Keys)
                {
                    long num = JsonUtils.GetLong(items, id, 0);
                    if (num > 0)
                        _subItems.Add(new SubItem { key = key, subItemKey = int.Parse(id), num = num });
                }
            }
            else
            {
                long num = JsonUtils.GetLong(json, key, 0);
                if (isTotalValue)
                {
                    totalDict[key] = num;
                    num -= Global.userData.GetUserPropertyData(key).realValue;
                }
                if (num > 0)
                    rewardDict[key] = num;
            }
        }
    }

    public RewardData(string propertyKey, long num)
    {
        rewardDict[propertyKey] = num;
    }

    public int RewardCount
    {
        get { return rewardDict.Count + _subItems.Count; }
    }

    /// <summary>
    /// Number of puzzle pieces in the package.
    /// </summary>
    public int PieceCount
    {
        get
        {
            long count = 0;
            foreach (SubItem item in _subItems)
            {
                if (item.key == PropertyNames.Piece)
                    count += item.num;
            }
            return (int)count;
        }
    }

    /// <summary>
    /// Runs showOne(index, propertyKey, num, subItemKey) for each reward in turn, counts first.
    /// </summary>
    public IEnumerator Show(Func<int, string, long, int, IEnumerator> showOne)
    {
        int index = 0;
        foreach (KeyValuePair<string, long> pair in new List<KeyValuePair<string, long>>(rewardDict))
        {
            yield return showOne(index++, pair.Key, pair.Value, 0);
        }
        foreach (SubItem item in _subItems)
        {
            yield return showOne(index++, item.key, item.num, item.subItemKey);
        }
    }
}
