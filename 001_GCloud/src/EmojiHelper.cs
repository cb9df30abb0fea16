/*
 * Spawns and removes emoji effect objects and picks a random animation name for an EmojiStatus.
 * LoadItem places the emoji prefab under a parent and starts its EmojiItem animation through
 * CoroutineProxy, because these static methods have no MonoBehaviour to run coroutines on.
 * DestroyItem waits for the item's own exit coroutine and then a short pause.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EmojiHelper
{
    private static readonly List<string> _attackDefineEmojiNameList = new List<string>{"daxiao", "huaixiao"};
    private static readonly List<string> _attackDamageEmojiNameList = new List<string>{"shengqi", "zhuakuang"};
    private static readonly List<string> _attackDestroyEmojiNameList = new List<string>{"daku"};
    private static readonly List<string> _stealEmojiNameList = new List<string>{"daku", "shengqi", "zhuakuang"};
    public static GameObject LoadItem(Transform parentTrans, Vector3 position , EmojiStatus status)
    {
        // While guide is above zero no emoji is spawned and null is returned, so callers must
        // check the result.
        if (Global.userData.guide>0)
        {
            return null;
        }
        GameObject item = UnityEngine.Object.Instantiate(Global.assets.emojiPrefab);
        Transform trans = item.transform;
        trans.SetParent(parentTrans);
        trans.localPosition = position;
        trans.localRotation = Quaternion.identity;
        trans.localScale = Vector3.one;
        CoroutineProxy.Start(item.GetComponent<EmojiItem>().PlayAnimation(status));
        return item;

    }

    public static string GetAnimationName(EmojiStatus status)
    {
        switch (status)
        {
            case EmojiStatus.AttackDefend:
                // Random.Range with int bounds excludes the max, so every index from 0 to Count-1
                // can be picked, and a one-name list always gives that name; statuses without a
                // case fall through to an empty string.
                return _attackDefineEmojiNameList[UnityEngine.Random.Range(0, _attackDefineEmojiNameList.Count)];
            case EmojiStatus.AttackDamage:
                return _attackDamageEmojiNameList[UnityEngine.Random.Range(0, _attackDamageEmojiNameList.Count)];
            case EmojiStatus.AttackDestroy:
                return _attackDestroyEmojiNameList[UnityEngine.Random.Range(0, _attackDestroyEmojiNameList.Count)];
            case EmojiStatus.Steal:
                return _stealEmojiNameList[UnityEngine.Random.Range(0, _stealEmojiNameList.Count)];
        }
        return string.Empty;
    }

    public static IEnumerator DestroyItem(GameObject emojiGO)
    {
        if (null!=emojiGO)
        {
            // A null object ends the coroutine at once; otherwise the caller resumes only after
            // the item's DestroyItem finishes plus 0.1 s.
            yield return CoroutineProxy.Start(emojiGO.GetComponent<EmojiItem>().DestroyItem());
            yield return new WaitForSeconds(0.1f);
        }
    }

}
