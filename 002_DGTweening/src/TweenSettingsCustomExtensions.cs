/*
 * Adds two chainable Tween extensions, one passing a stored argument to a completion callback and
 * one setting the tween's timeScale, each returning the tween.
 */
using UnityEngine;
using DG.Tweening.Core;

namespace DG.Tweening
{
    public static class TweenSettingsCustomExtensions
    {
        public static T OnComplete<T>(this T t, TweenCallbackWithParam action, object param) where T : Tween
        {
            // The closure captures param, and its value at this call reaches action on completion.
            return t.OnComplete(()=>{
                action(param);
            });
        }
        public static T SetTimeScale<T>(this T t, float timeScale) where T : Tween {
            t.timeScale = timeScale;
            return t;
        }
    }
}
