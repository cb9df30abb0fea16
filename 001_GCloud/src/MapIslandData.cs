/*
 * Holds one map island's id, level and gold, and raises LevelChange or GoldChange when a property
 * setter changes a value. Parse writes the fields directly and raises no event.
 */
using UnityEngine;
using LitJson;//For JsonData

public class MapIslandData
{
    public event System.Action<int> LevelChange;
    public event System.Action<int> GoldChange;

    private int _id;
    private int _level;
    private int _gold;

    public int id
    {
        get { return _id; }
    }

    public int level
    {
        get { return _level; }
        set 
        {
            // Both the equality check and the event use the unclamped value: setting 7 while the
            // level is 5 stores 5 but reports 7.
            if (_level == value)
                return;

            _level = Mathf.Clamp(value, 0, 5);

            if (LevelChange != null)
                LevelChange(value);
        }
    }

    public int gold
    {
        get { return _gold; }
        set 
        {
            if (_gold == value)
                return;

            _gold = value;

            if (GoldChange != null)
                GoldChange(value);
        }
    }

    public void Parse(int id, JsonData json)
    {
        _id = id;
        _level = JsonUtils.GetInt(json, "level", 0);
        _gold = JsonUtils.GetInt(json, "gold", 0);
    }

    public void Parse(int id)
    {
        _id = id;
        _level = 0;
        _gold = 0;
    }
}
