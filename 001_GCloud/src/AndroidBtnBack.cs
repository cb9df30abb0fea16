/*
 * Keeps a most-recent-first list of open windows, fed by the "WindowChange" and "CloseWindow"
 * events, and decides what the Android back key does. Init must run before any event or OnClick,
 * because it creates the single shared instance and its list that every static method reads.
 * OnClick first checks a long set of lock and guide flags, then closes the top window, quits, or
 * steps the camera back.
 */
using System.Collections.Generic;
using UnityEngine;

public class AndroidBtnBack {

	static AndroidBtnBack btnBack;

	List<BackInfo> list;
	
	/// <summary>
	/// True outside the editor on non-Android platforms, so the key does nothing there; otherwise
	/// true while any lock, guide, camera move, cloud or tip-panel flag is set.
	/// </summary>
	static bool IsDisableBackButton
	{
		get
		{
			if (!Utils.IsAndroid() && !Application.isEditor) {
				return true;
			}
            
			return Global.locked 
                || !Global.interactable 
                || Global.camera.focusing 
                || Global.isFindingNewIsland
			    || MapGuide.IsForceGuiding
				|| MapGoldGuide.IsForceGuiding
			    || AngryBirdGuide.IsForceGuiding
                || GuideMgr.Instance.IsGuideing
                || SuperWheelGuide.IsGuiding
				|| PuzzleGuide.IsGuiding
				|| WantedGuide.inGuide
			    || Global.camera.AniMoving 
                || Global.camera.cloud.visible 
				|| DungeonGuide.IsForceGuiding 
				|| UIFucUnlockAni.IsForce
				|| DungeonInviteGuide.IsGuiding
				|| TipsPanel.IsDisableBackbtn;
		}
	}

	public static void Init()
	{
		btnBack = new AndroidBtnBack ();
		EventCenter.AddListener ("WindowChange", btnBack.OnWindowOpen);
		EventCenter.AddListener ("CloseWindow", btnBack.OnWindowClose);
		btnBack.list = new List<BackInfo> ();
	}

	/// <summary>
	/// Moves a window to the front: an entry with the same name is removed before inserting at
	/// index 0, so names stay unique and list[0] is always the newest window.
	/// </summary>
	void OnWindowOpen(object obj)
	{
		BackInfo info = (BackInfo)obj;
		GameCrashHelper.Instance.OnUIWindowOpen(info.name);
		for (int i = 0; i < this.list.Count; i++) {
			BackInfo item = list [i];
			if (item.name.Equals (info.name)) {
				list.RemoveAt (i);
				break;
			}
		}
		list.Insert (0, info);	
	}
	
	/// <summary>
	/// isCleanList empties the whole list; otherwise only the first entry with a matching name is
	/// removed, and an unknown name leaves the list unchanged.
	/// </summary>
	void OnWindowClose(object obj)
	{
		BackInfo info = (BackInfo)obj;
		if (info.isCleanList) {
			list.Clear();
            return;
		}
		for (int i=0;i< list.Count;i++)
		{
			if (info.name.Equals (list[i].name))
			{
				list.RemoveAt(i);
				break;
			}
		}

	}

	
	public static void OnClick()
	{
        if (IsDisableBackButton) return;
        if (Debug.enabled)
        {
            Debug.Log("On AndroidBtnBack Click, list.count=", btnBack.list.Count
                , ", game status=", Global.gameStatus
                , ", busy=", Global.busy);
        }
        // Priority order: close the top window, else quit from the login screen, else ask to quit
        // while loading, else step the camera back when not busy.
        if (btnBack.list.Count > 0) {
			DisposeWindow ();
		} else if (Global.gameStatus == GameStatus.Login) {
			Utils.QuitGame ();
		} else if (Global.gameStatus == GameStatus.Loading) {
			UIQuit.Show (QuitSource.AndroidBackBtn);
		} else if (!Global.busy) {
			DisposeCamera();
		}
	}

	/// <summary>
	/// Runs the top entry's close callback; the Count check before open covers the case where that
	/// callback has emptied the list, and open then runs on whatever entry is now at index 0.
	/// </summary>
	static void DisposeWindow () {
		if (btnBack.list [0].close != null) {
						btnBack.list [0].close ();
				} 
		if (btnBack.list.Count > 0 && btnBack.list [0].open != null) {
						btnBack.list [0].open ();
				}
		
	}
	
	/// <summary>
	/// Island status starts a zero-duration transition back to Play, Play asks to quit, and any
	/// other status ignores the key.
	/// </summary>
	static void DisposeCamera()
	{
		switch(Global.camera.status)
		{
		case CameraStatus.Island:
			CoroutineProxy.Start (Global.camera.Play(CameraStatus.Play, 0f));
			break;
		case CameraStatus.Play:
			UIQuit.Show(QuitSource.AndroidBackBtn);
			break;
		}
	}


}

public class BackInfo 
{

	public BackInfo(string name)
	{
		this.name = name;
	}

	public string name;
	public  bool isCleanList;
	public UnityEngine.Events.UnityAction  open;
	public UnityEngine.Events.UnityAction close;
}
