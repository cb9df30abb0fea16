/*
 * Pairs friend source values with icon sprites in an array that Unity serializes.
 */
using System;
using UnityEngine;

public class FriendSrcIconSprite : MonoBehaviour 
{
    public enum FriendSrc
    {
        FB = 0,
        QQ = 1,
        WX = 2,
    }

    /// <summary>
    /// Lets Unity serialize each pair so it appears in the inspector.
    /// </summary>
    [Serializable]
    public class srcIcon
    {
        public FriendSrc friendSrc;
        public Sprite icon;
    }

    [SerializeField]
    public srcIcon[] icons;
}
