/*
 * Shows a port's ship model for its level and three star markers, and spins the stars while an
 * upgrade is affordable. SetLevel activates one ChuanLevel object and mirrors it on z by its side
 * of MapModel.CenterLine_X. It also colors the stars up to the level and re-checks rotation, which
 * money-changed events re-check as well. Update turns the star root to the camera's rotation and
 * rotates or resets the stars each frame. LevelUp is a coroutine that hides the previous model,
 * plays an effect through the MapScene given to SetModel, waits, stores the new level and shows
 * the new model.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;

public class MapGangkou : MonoBehaviour
{
	#region MapGangkou成员

	private MapScene mMapScene;
	[SerializeField]
	private GameObject[] ChuanLevel;

	[SerializeField]
	private GameObject StarsRoot;
	[SerializeField]
	private MeshRenderer[] Stars;
	[SerializeField]
	private Material StarYellow;
	[SerializeField]
	private Material StarBlack;

	/// <summary>
	/// Holds the level last passed to SetLevel, or -1 before that; it limits which stars rotate,
	/// and 3 turns rotation off.
	/// </summary>
	private int index = -1;
	/// <summary>
	/// Phase counter in degrees, advanced by 6 and wrapped at 360.
	/// </summary>
	private int starRotateRhythm;
	private bool startRotate;

	private Vector3 targetPosition;

	#endregion

	void Start()
	{
		EventCenter.AddListener(EventNames.MoneyChanged.ToString(), StarsNeedrotate);
	}

	void OnDestroy()
	{	
		EventCenter.RemoveListener(EventNames.MoneyChanged.ToString(), StarsNeedrotate);
		ChuanLevel = null;
		StarsRoot = null;
		Stars = null;

		StarYellow = null;
		StarBlack = null;
	}

	void Update()
	{
		StarsRoot.transform.rotation = Global.camera.transform.rotation;

		if(startRotate)
			StarsRotate();
		else
			StarsStopRotate();
	}

	/// <summary>
	/// 设置当前渔船显示的等级
	/// </summary>
	public void SetLevel(int level)
	{
		SetGangkouLevel(level);
		SetStarsLevel(level);

		index = level;
		StarsStopRotate();

		StarsNeedrotate();
	}

	/// <summary>
	/// 设置当前渔船显示的等级
	/// </summary>
	private void SetGangkouLevel(int level)
	{
		// Slots 0 to 3 are all touched, so ChuanLevel needs at least four entries; a level outside
		// 0 to 3 leaves every model hidden.
		for (int i = 0; i <= 3; i++)   //ChuanLevel[] GameObject中最多可存在4个游艇级别   Level取值0-3
		{
			if (i != level)
			{
				ChuanLevel[i].SetActive(false);
			}
			else
			{
				ChuanLevel[i].SetActive(true);
				if (ChuanLevel[i].transform.position.x < MapModel.CenterLine_X)   //CenterLine_X 岛屿活动范围的中心线  中心线左侧为-1  右侧为+1
				{
					// 中心线左侧
					ChuanLevel[i].transform.localScale = new Vector3(1f, 1f, -1f);
				}
				else
				{
					// 中心线右侧
					ChuanLevel[i].transform.localScale = new Vector3(1f, 1f, 1f);
				}
			}
		}
	}
	
	/// <summary>
	/// 设置游艇等级椭圆
	/// </summary>
	private void SetStarsLevel(int level)
	{
		// Star i-1 turns yellow when i is at most the level: level 2 gives yellow, yellow, black,
		// and level 0 gives all black. Stars needs at least three entries.
		for (int i = 1; i <= 3; i++)
		{
			if (i <= level)
			{
				Stars[i-1].material = StarYellow;
			}
			else
			{
				Stars[i-1].material = StarBlack;
			}
		}
	}

	private void StarsRotate()
	{
		if (Stars == null || Stars.Length == 0)
		{
			Debug.LogWarning("bigmap's stars has problems. call mapdev please!");
			return;
		}
		
		// Stars turn 6 degrees on frames where the phase is below 180, so they spin for about half
		// of each 60-frame cycle and pause for the rest.
		starRotateRhythm += 6;
		starRotateRhythm = starRotateRhythm % 360;

		if (starRotateRhythm < 180)
		{
			for (int i = Stars.Length - 1; i >= 0; i--)
			{
				// Stars below index stay still: at level 1 the second and third turn, and at level
				// 2 only the third turns.
				if (i < index)
					continue;

				Stars[i].transform.localEulerAngles += Vector3.up * 6;
			}
		}
	}
	
	private void StarsStopRotate()
	{
		if (Stars == null || Stars.Length == 0)
		{
			Debug.LogWarning("bigmap's stars has problems. call mapdev please!");
			return;
		}
		
		starRotateRhythm = 0;
		
		for (int i = Stars.Length - 1; i >= 0; i--)
		{
			Stars[i].transform.localEulerAngles = Vector3.zero;
		}
	}

	private void StarsNeedrotate(object obj = null)
	{
		//满级或者钱不够
		if (index != 3 && Global.userData.Money.Value >= MapManager.Instance.mapModel.GetMoneyForUpgradeShip(GetIslandNO()))
		{
			startRotate = true;
		}
		else
		{
			startRotate = false;
		}
	}

	private int GetIslandNO()
	{
		// The island number is read from the grandparent object's name; a missing parent chain or
		// a non-numeric name gives 0.
		if (transform == null || transform.parent == null || transform.parent.parent == null)
			return 0;

		int no = 0;

		if (int.TryParse(transform.parent.parent.name, out no))
		{
			return no;
		}

		return 0;
	}

	public IEnumerator LevelUp(int islandNo,int shipLevel,float seconds = 0)
	{
		// Island numbers above IslandId - 1 end the coroutine at once, after clearing
		// ShipLevelUp.isBuying.
		if (islandNo > MapManager.Instance.mapModel.IslandId - 1)
		{
			ShipLevelUp.isBuying = false;
			yield break;
		}	
		
		//超出可点范围隐藏,不用隐藏
		if (shipLevel == -1)
		{
		}
		//依照当前等级 设置对应的级别显示
		else if (shipLevel >= 0 && shipLevel <= 3)
		{
			// With a positive delay the model at index shipLevel - 1 shrinks over 0.5 s before
			// hiding; without one it hides at once. Level 0 hides nothing.
			if (shipLevel >= 1 && seconds > 0)
			{
				Transform t = ChuanLevel[shipLevel - 1].transform;
				HOTween.To(t, 0.5f, new TweenParms().Prop("localScale", Vector3.zero).OnComplete(() => {
					ChuanLevel[shipLevel - 1].SetActive(false);
				}));
			}
			else if (shipLevel >= 1)
			{
				ChuanLevel[shipLevel - 1].SetActive(false);
			}
		}
		else
		{
			Debug.LogError("渔船等级错误！");
			ShipLevelUp.isBuying = false;
			yield break;
		}

		//播放购买特效
		if (shipLevel-1 >=0 && seconds != 0)
		{
			StartCoroutine(mMapScene.ShipLevelUpEffect(ChuanLevel[shipLevel - 1].transform));
		}
		
		// After the wait, the island's stored level and the daily fish label are updated; level 0
		// stops here and clears the buying flag.
		yield return new WaitForSeconds(seconds);
		
		MapManager.Instance.mapModel.IslandInfos[islandNo].CurrentlLevel = shipLevel;
		MapManager.Instance.uiMap.UpdateFishNumPerDay();

		if (shipLevel - 1 < 0)
		{
			ShipLevelUp.isBuying = false;
			yield break;
		}
		
		// trans is taken before SetLevel. With a positive delay it restarts from zero scale and
		// grows back over 0.5 s, and the buying flag is cleared in that branch.
		Transform trans = ChuanLevel[shipLevel - 1].transform;
		SetLevel(shipLevel);
		if (seconds > 0)
		{
			trans.localScale = Vector3.zero;
			HOTween.To(trans, 0.5f, new TweenParms().Prop("localScale", Vector3.one));

			ShipLevelUp.isBuying = false;
		}
	}


	#region MapGangkou回调
	public void SetModel(MapScene mapScene)
	{
		this.mMapScene = mapScene;
    }
	#endregion
}
