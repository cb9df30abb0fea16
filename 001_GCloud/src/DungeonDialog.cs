/*
 * Shows short hint bubbles during a dungeon battle. Event handlers registered in Awake pick a
 * message, write its text and set the visible flag, and Update then pops the dialog in and later
 * hides it. Per-battle counters and index lists cap how often each kind of hint appears, and
 * ResetData clears them when a battle starts. Shell bombs drive most of the timing: each one
 * pushes back the idle timer and is counted for the miss and rage hints.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using DG.Tweening;

public class DungeonDialog: MonoBehaviour {

    [SerializeField] GameObject dialog;
    [SerializeField] Text text;

    //战斗中
    bool inBattle = false;

    /// <summary>
    /// markTime is a deadline on NewDays.LocalTimeStamp. The first idle warning waits
    /// noHandleDelay0 after entry, and later ones wait noHandleDelay after each bomb or warning.
    /// </summary>
    long markTime = 0;
    long noHandleDelay = 12;
    long noHandleDelay0 = 6;            //进入战斗6s展示
	//无海螺的展示次数
	int showNoShellCount = 0;
	//标记该次显示无海螺
	bool markNoShell = false;
	//是否标记为boss弱点
	bool weakMark = false;
	//失误展示的间隔
	int missInterval = 5;
	//失误重击的展示次数
	int ShowMissCount = 0;
	//上一次展示的弱点消息
	List<int> weakShowIndexList = new List<int>();


	//重击标记
	bool showDouble = false;
	//重击海螺已爆
	int firstRageBomb = 0;

	bool visible = false;           //需要展示的消息

	List<int> rageShowIndexList = new List<int>();

	//重击展示上限
	int rageTextShowCount = 0;

	//无攻击警示的展示次数
	int noAttackShowCount = 0;
	List<int> noAttackShowIndexList = new List<int>();


    DG.Tweening.Tween tween;

    void Awake() {
        EventCenter.AddListener("EnterDungeonBattle", OnEnterBattle);
        EventCenter.AddListener("ExitDungeon", OnExitBattle);
        EventCenter.AddListener("DungeonBossWeak", OnWeak);
        EventCenter.AddListener("DungeonShellBomb", OnShellBomb);
        EventCenter.AddListener("DungeonMiss", OnMiss);
        EventCenter.AddListener("DungeonRage", OnDouble);
        EventCenter.AddListener("ShellChanged", OnShellChange);
    }

    void OnDestroy() {

        EventCenter.RemoveListener("EnterDungeonBattle", OnEnterBattle);
        EventCenter.RemoveListener("ExitDungeon", OnExitBattle);
        EventCenter.RemoveListener("DungeonBossWeak", OnWeak);
        EventCenter.RemoveListener("DungeonShellBomb", OnShellBomb);
        EventCenter.RemoveListener("DungeonMiss", OnMiss);
        EventCenter.RemoveListener("DungeonRage", OnDouble);
        EventCenter.RemoveListener("ShellChanged", OnShellChange);
    }

    void Start() {
        dialog.SetActive(false);
    }

    void OnEnterBattle(object parms) {
		ResetData ();
        inBattle = true;
        dialog.SetActive(false);
        markTime = NewDays.LocalTimeStamp + noHandleDelay0;
    }

    void OnExitBattle(object parms) {
        inBattle = false;
        dialog.SetActive(false);
    }

    void OnShellChange(object parms) {
		// Only a drop to zero sets the mark. The hint shows on a later shell bomb, once per
		// battle.
		if(Global.userData.Shell.ValueInt == 0){
			markNoShell = true;
		}
    }

    void OnWeak(object parms) {
		if (weakMark) {
			return;
		}
		weakMark = true;
		visible = true;
		text.text = GetTextFormKey("Dungeon.Dialog.Weak",-1);
    }

	//for key  gen "Dungeon.Dialog.Miss0  to  n"
	string GetTextFormKey(string key , int index = -1){
		// Index -1 draws a random suffix in [0, length of the Dungeon.Dialog.Weak array), whatever
		// key is passed.
		if (index == -1) {
			return Language.GetText(key + Random.Range(0,Language.GetArray("Dungeon.Dialog.Weak").Length));
		}
		return Language.GetText(key + index);
	}

    void OnMiss(object parms) {
        //展示次数判断
		if (ShowMissCount < 2 && missInterval > 4) {
			// missInterval starts at 5 and counts shell bombs, so at least five bombs must pass
			// between two miss hints, with at most two per battle.
			missInterval = 0;
            ShowMissCount++;
            visible = true;

			text.text = GetTextFormKey("Dungeon.Dialog.Miss",GetTextIndex(ref weakShowIndexList,"Dungeon.Dialog.Miss"));
        }
    }

    void OnDouble(object parms) {
        showDouble = true;
		firstRageBomb = 0;
    }

    void OnShellBomb(object parms) {
		markTime = NewDays.LocalTimeStamp + noHandleDelay;
		//遍历错过次数
		missInterval ++;

		//0:1/2 分支区分重击 一般轰击
		if (DungeonSceneManager.isRage) {
			// OnDouble zeroed this count, so the rage hint fires on the second bomb after a rage
			// event.
			firstRageBomb ++;
		}

		// Only one hint shows per bomb, and the rage hint takes precedence over the no-shell hint.
		if (showRageTextEnable) {
			ShowRageText ();
			return;
		}

		//有海螺在先提示迷惑
		if(showNoShellTextEnable){
			ShowNoShellText ();
			return;
		}


    }

    void Update() {
        if (!inBattle) {
            return ;
        }

        if (showNoAttackTextEnable) {
            ShowNoAttackText();
        }

        //放在Update内 确保内容被初始化，再进行展示
        if (visible) {
            // The flag is consumed here, so if several events arrive in one frame, only the last
            // text written is shown.
            visible = false;
            DialogActive(true);
        }
        //播放完毕
        if (!visible && tween != null && !tween.IsPlaying() && !Global.isPopup) {
            // Once the show tween has finished and no popup is open, this starts the delayed hide.
            DialogActive(false);
        }
    }

	void ShowNoShellText(){
		markNoShell = false;
		showNoShellCount ++;
		visible = true;
		text.text = Language.GetText ("Dungeon.Dialog.noShell");
	}

	void ShowRageText(){
		showDouble = false;
		rageTextShowCount ++;
		visible = true;
		text.text = GetTextFormKey("Dungeon.Dialog.double", GetTextIndex(ref rageShowIndexList,"Dungeon.Dialog.double"));
	}

    void ShowNoAttackText() {
        // Moving the deadline forward spaces warnings noHandleDelay apart, with at most four per
        // battle.
        markTime = NewDays.LocalTimeStamp + noHandleDelay;
        visible = true;

		text.text = GetTextFormKey("Dungeon.Dialog.NoAttack", GetTextIndex(ref noAttackShowIndexList,"Dungeon.Dialog.NoAttack"));
		noAttackShowCount ++;
    }


	int GetTextIndex(ref List<int> list,string key){
		int count = Language.GetArray (key).Length;
		if(count <= 0){
			return 0;
		}
		//[0,count)
		int index;
		do {
			index = UnityEngine.Random.Range (0, count);
		} while(list.Contains(index) && list.Count < count);
		list.Add (index);
		return index;
	}



	bool showNoShellTextEnable{
		get {
			return markNoShell && showNoShellCount < 1;
		}
	}


	bool showRageTextEnable{
		get {
			return rageTextShowCount < 2 && DungeonSceneManager.isRage &&
				showDouble && firstRageBomb == 2;
		}
	}

	bool showNoAttackTextEnable{
		get {
			// True once the player has gone past the deadline without a bomb.
			return noAttackShowCount < 4 && markTime - NewDays.LocalTimeStamp < 0;
		}
	}

    void DialogActive(bool active) {
        // Running tweens are killed without completing them, so a new show can interrupt a pending
        // hide.
        dialog.transform.DOKill(false);
        if (active) {
            dialog.SetActive(true);
            dialog.transform.localScale = Vector3.zero;
            tween = dialog.transform.DOScale(1, 0.5f).SetEase(Ease.OutBack);
        }
        else {
            // Waits 2, shrinks over 0.15, and only then deactivates the dialog.
            tween = dialog.transform.DOScale(0, 0.15f).SetDelay(2).SetEase(Ease.InQuad).OnComplete(
                () => {
                    dialog.SetActive(false);
                }
            );
        }
    }

	void ResetData(){
		// Called only on battle entry. missInterval returns to 5 so the first miss can show at
		// once.
		noAttackShowIndexList.Clear ();
		rageShowIndexList.Clear ();
		weakShowIndexList.Clear ();
		showDouble = false;
		markNoShell = false;
		weakMark = false;
		noAttackShowCount = 0;
		rageTextShowCount = 0;
		showNoShellCount = 0;
		ShowMissCount = 0;
		missInterval = 5;
		firstRageBomb = 0;
	}
}
