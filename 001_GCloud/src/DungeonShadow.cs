/*
 * Moves this object down to local y -500 when EnterDungeonBattle fires and back to its recorded
 * starting y on ExitDungeon, each as a 0.3-second tween.
 */
using UnityEngine;
using DG.Tweening;

[XLua.Hotfix]
public class DungeonShadow : MonoBehaviour {
    float StartLocalPositionY;

    void Awake()
    {
        //记录初始本地坐标
        StartLocalPositionY = this.transform.localPosition.y;

        EventCenter.AddListener("EnterDungeonBattle", Hide);//进入猎船
        EventCenter.AddListener("ExitDungeon", Show);//退出猎船
    }

    void Show(object parms)
    {
        // Killing tweens on this transform first stops a half-finished move in the other direction
        // from fighting this one.
        DOTween.Kill(transform);
        transform.DOLocalMoveY(StartLocalPositionY, 0.3f);
    }
    void Hide(object parms)
    {
        DOTween.Kill(transform);
        transform.DOLocalMoveY(-500, 0.3f);
    }
    void OnDestroy()
    {
        EventCenter.RemoveListener("EnterDungeonBattle", Hide);
        EventCenter.RemoveListener("ExitDungeon", Show);
    }
}
