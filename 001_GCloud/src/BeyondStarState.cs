/*
 * Four states numbered from 1, so a zero value, the enum default, matches no member.
 */
using UnityEngine;

public enum BeyondStarState
{
    Begin = 1,
    Near = 2,
    Beyond = 3,
    Over = 4,
}
