// Stand-in for the security SDK's game-side parts (TssGameHelper, TssSdk, TssSdtDoubleSlot): there is no protection service, so the game's reports go nowhere and a protected value is kept as it is.
using UnityEngine;

public class TssGameHelper : MonoBehaviour
{
    public static void GameStart()
    {
    }

    public static void LoginSuccess()
    {
    }

    public static void SetGameStatus(bool pause)
    {
    }
}

public static class TssSdk
{
    public static void TssSdkRcvAntiData(byte[] data, ushort length)
    {
    }
}

public class TssSdtDoubleSlot
{
    private double value;

    public static TssSdtDoubleSlot NewSlot(object owner)
    {
        return new TssSdtDoubleSlot();
    }

    public double GetValue()
    {
        return value;
    }

    public void SetValue(double v)
    {
        value = v;
    }
}
