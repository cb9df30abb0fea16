/*
 * Callback types for HTTP requests, plus the HandleType actions. HTTPBeforRequest takes url and
 * form by ref, so a hook can reassign both before the request uses them.
 */
using UnityEngine;
using System.Security.Cryptography;
using LitJson;

public delegate void HTTPCallback(JsonData json);
public delegate void HTTPBeforeCallback(HTTPCallback callback, HTTPOperation operation);
public delegate void HTTPBeforRequest(ref string url, ref WWWForm wwwForm);

public enum HandleSourceType
{
    Self = 0,
    System = 1
}

public enum HandleType
{
    Attack = 0,
    Shield = 1,
    Destroy = 2,
    Steal = 3,
    MiniShield = 4,
    BeWanted = 5,
    Mercy = 6,
    Police = 7,
    Manta = 8,
    AutoRecoverIsland = 9
}
