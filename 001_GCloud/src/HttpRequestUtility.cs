/*
 * Request-completion callback with a timeout flag, plus byte-backed enums for wheel status and
 * user image source.
 */
using UnityEngine;
using LitJson;

public delegate void WWWFinishCallback(MyWWW www, bool isTimeout);

public enum WheelStatus : byte
{
    unInitialize,
    Initialize,
    Start,
    Rotating,
    Compeleted,
    Idle
}

public enum UserImageType : byte
{
    System,
    Facebook
}
