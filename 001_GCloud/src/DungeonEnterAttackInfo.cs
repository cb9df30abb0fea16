/*
 * Holds two unvalidated integer ranges, minPerfect/maxPerfect and min/max, with no behavior.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
public class DungeonEnterAttackInfo
{
    public int minPerfect;
    public int maxPerfect;
    public int min;
    public int max;
}
