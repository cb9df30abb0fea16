/*
 * Keeps the current bet multiplier and builds per-item bet data for every wheel item at that
 * multiplier. Multiple changes only through GetDatasFromMultiple or ResetStaticMultipleOnAwake.
 * UnlockedMultiple is worked out again on each read from whether the "bet" feature is open.
 */
using UnityEngine;
using XLua;

[Hotfix]
public class BetData
{
    public const int MaxMultiple = 2;
    public static BetItemData[] datas = null;
    static int _unlockedMultiple = 1;
    public static int UnlockedMultiple
    {
        get
        {
            _unlockedMultiple = 1;
            if (MonoSingleton<FucUnlockMgr>.Instance.IsActOpen("bet", false))
            {
                _unlockedMultiple = 2;
            }

            return _unlockedMultiple;
        }
    }

    static int mMultiple = 1;
    [Hotfix]
    public static void ResetStaticMultipleOnAwake()
    {
      mMultiple = 1;   
    }

    public static int Multiple
    {
        get { return mMultiple;}
    }

    [Hotfix]
	public static BetItemData[] GetDatasFromMultiple(int _multiple)
	{
		mMultiple = _multiple;
		// A new 10-slot array is built on every call, and slots past the wheel item count stay
		// null.
		datas = new BetItemData[10];
		for (int i = 0; i < Global.wheelData.items.Length; i++)
		{
			datas[i] = new BetItemData(Global.wheelData.items[i].id, Global.wheelData.items[i].type, Global.wheelData.items[i].value, _multiple);
		}
		return datas;
	}
}
