using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shared yield instructions, so waiting coroutines do not allocate a new one every time.
/// </summary>
public static class Yielders
{
    private static Dictionary<float, WaitForSeconds> waits = new Dictionary<float, WaitForSeconds>();

    public static WaitForSeconds GetWaitForSeconds(float seconds)
    {
        WaitForSeconds wait;
        if (!waits.TryGetValue(seconds, out wait))
        {
            wait = new WaitForSeconds(seconds);
            waits[seconds] = wait;
        }
        return wait;
    }
}
