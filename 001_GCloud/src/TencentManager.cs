/*
 * Builds the pictures used for sharing. Each MonoBehaviour reads the player's head and nick from
 * Global.userData and writes them, sometimes with a second party's data, into serialized UI
 * references. Show methods that take an object payload cast it to one concrete type, so a payload
 * of the wrong type throws InvalidCastException before any UI changes. PhotoAttack and PhotoPuzzle
 * pick a preset layout from the share type. PhotoBoss instantiates one UI_DamageItem row per entry
 * in the dungeon damage list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds three preset layouts (Damaged, Defensed, Destroyed), each made of six local positions plus
/// two sprites.
/// </summary>
public class PhotoAttack : MonoBehaviour
{
	public HeadImage mHeadImage;

	public HeadImage mFheadImage;

	public UnityEngine.UI.Text myName;

	public UnityEngine.UI.Text friendName;

	public UnityEngine.UI.Image myFace;

	public UnityEngine.UI.Image friendFace;

	public Sprite myDamaged;

	public Sprite friendDamaged;

	public Sprite myDefensed;

	public Sprite friendDefensed;

	public Sprite myDestroyed;

	public Sprite friendDestroyed;

	/// <summary>
	/// These offsets are local positions. The head offsets are applied to each HeadImage's parent,
	/// not to the image itself.
	/// </summary>
	private Vector3 damagedPosMyName = new Vector3(-109f, -185f, 0f);

	private Vector3 damagedPosFriendname = new Vector3(185f, 230f, 0f);

	private Vector3 damagedPosMyHead = new Vector3(-168f, -212f, 0f);

	private Vector3 damagedPosFriendHead = new Vector3(80f, 225f, 0f);

	private Vector3 damagedPosMyFace = new Vector3(-80f, -120f, 0f);

	private Vector3 damagedPosFriendFace = new Vector3(160f, 300f, 0f);

	private Vector3 defensedPosMyName = new Vector3(-109f, -170f, 0f);

	private Vector3 defensedPosFriendname = new Vector3(185f, 250f, 0f);

	private Vector3 defensedPosMyHead = new Vector3(-168f, -198f, 0f);

	private Vector3 defensedPosFriendHead = new Vector3(80f, 233f, 0f);

	private Vector3 defensedPosMyFace = new Vector3(-80f, -107f, 0f);

	private Vector3 defensedPosFriendFace = new Vector3(160f, 320f, 0f);

	private Vector3 destroyedPosMyName = new Vector3(-109f, -186f, 0f);

	private Vector3 destroyedPosFriendname = new Vector3(185f, 240f, 0f);

	private Vector3 destroyedPosMyHead = new Vector3(-168f, -218f, 0f);

	private Vector3 destroyedPosFriendHead = new Vector3(80f, 250f, 0f);

	private Vector3 destroyedPosMyFace = new Vector3(-80f, -120f, 0f);

	private Vector3 destroyedPosFriendFace = new Vector3(160f, 310f, 0f);

	public void Show(object dataObj, TencentShareType shareType)
	{
		IslandData islandData = (IslandData)dataObj;
		mHeadImage.SetHead(Global.userData.head, Global.userData.headUrl, null);
		mFheadImage.SetHead(islandData.head, islandData.headUrl, null);
		myName.text = Global.userData.nick;
		friendName.text = islandData.nick;
		// For any other share type, heads and names are still set, but positions and sprites keep
		// whatever they held before.
		if (shareType == TencentShareType.Defensed)
		{
			myName.transform.localPosition = defensedPosMyName;
			friendName.transform.localPosition = defensedPosFriendname;
			// Moving the parent moves the head image together with any siblings under that parent.
			mHeadImage.transform.parent.localPosition = defensedPosMyHead;
			mFheadImage.transform.parent.localPosition = defensedPosFriendHead;
			myFace.sprite = myDefensed;
			friendFace.sprite = friendDefensed;
			myFace.transform.localPosition = defensedPosMyFace;
			friendFace.transform.localPosition = defensedPosFriendFace;
		}
		else if (shareType == TencentShareType.Damaged)
		{
			myName.transform.localPosition = damagedPosMyName;
			friendName.transform.localPosition = damagedPosFriendname;
			mHeadImage.transform.parent.localPosition = damagedPosMyHead;
			mFheadImage.transform.parent.localPosition = damagedPosFriendHead;
			myFace.sprite = myDamaged;
			friendFace.sprite = friendDamaged;
			myFace.transform.localPosition = damagedPosMyFace;
			friendFace.transform.localPosition = damagedPosFriendFace;
		}
		else if (shareType == TencentShareType.Destroyed)
		{
			myName.transform.localPosition = destroyedPosMyName;
			friendName.transform.localPosition = destroyedPosFriendname;
			mHeadImage.transform.parent.localPosition = destroyedPosMyHead;
			mFheadImage.transform.parent.localPosition = destroyedPosFriendHead;
			myFace.sprite = myDestroyed;
			friendFace.sprite = friendDestroyed;
			myFace.transform.localPosition = destroyedPosMyFace;
			friendFace.transform.localPosition = destroyedPosFriendFace;
		}
	}
}
/// <summary>
/// Shows one friend head per slot, up to the number of slots.
/// </summary>
public class PhotoBeyondFriend : MonoBehaviour
{
	public HeadImage[] mFheadImages;

	public void Show(object dataObj)
	{
		List<BeyondFriendRankData> list = (List<BeyondFriendRankData>)dataObj;
		// Example: with 5 slots and 3 entries, slots 0 to 2 are shown and set, and slots 3 and 4
		// are hidden. List entries beyond the slot count are ignored.
		for (int i = 0; i < mFheadImages.Length; i++)
		{
			if (i < list.Count)
			{
				mFheadImages[i].gameObject.SetActive(true);
				mFheadImages[i].SetHead(list[i].head, list[i].headUrl, null);
			}
			else
			{
				mFheadImages[i].gameObject.SetActive(false);
			}
		}
	}
}
public class PhotoBoss : MonoBehaviour
{
	public HeadImage mHeadImage;

	public HeadImage fHeadImage;

	public UnityEngine.UI.Text mNameText;

	public UnityEngine.UI.Text mDamageNumText;

	public GameObject damageItem;

	public GameObject detailList;

	/// <summary>
	/// Adds rows under detailList on every call and never removes earlier rows.
	/// </summary>
	public void Show()
	{
		mHeadImage.SetHead(Global.userData.head, Global.userData.headUrl, null);
		mNameText.text = Global.userData.nick;
		for (int i = 0; i < DungeonData.dataBase.damageList.Count; i++)
		{
			DungeonDamageInfo dungeonDamageInfo = DungeonData.dataBase.damageList[i];
			GameObject gameObject = UnityEngine.Object.Instantiate(damageItem);
			gameObject.transform.SetParent(detailList.transform);
			// SetParent keeps the world transform by default, so scale and position are reset to
			// place the row cleanly inside the layout.
			gameObject.transform.localScale = Vector3.one;
			gameObject.transform.localPosition = Vector3.zero;
			UI_DamageItem component = gameObject.GetComponent<UI_DamageItem>();
			// The row's data property is never assigned here, so its getter returns null for these
			// rows.
			component.userName = dungeonDamageInfo.name;
			component.damageNumber = dungeonDamageInfo.damage;
			// The uid is compared as a string. If no entry matches the player, mDamageNumText
			// keeps its previous text.
			if (dungeonDamageInfo.uid == Global.userData.uid.ToString())
			{
				mDamageNumText.text = dungeonDamageInfo.damage.ToString();
			}
			// Hides the divider line and uses the 320 width.
			component.SetColor(false, true);
		}
	}
}
public class PhotoFindIsland : MonoBehaviour
{
	public HeadImage mHeadImage;

	public void Show()
	{
		mHeadImage.SetHead(Global.userData.head, Global.userData.headUrl, null);
	}
}
/// <summary>
/// Payload for PhotoWanted. Only head and headUrl are read there.
/// </summary>
public class PhotoHeadData
{
	public int head;

	public string headUrl;

	public int stealNum;
}
public class PhotoOnline : MonoBehaviour
{
	public HeadImage mHeadImage;

	/// <summary>
	/// The payload is not used. Only the player's own head is shown.
	/// </summary>
	public void Show(object dataObj)
	{
		mHeadImage.SetHead(Global.userData.head, Global.userData.headUrl, null);
	}
}
public class PhotoPuzzle : MonoBehaviour
{
	public GameObject frameContainer;

	private ObjectPool puzzlePool;

	/// <summary>
	/// The pieces are painted first and then the frame's parent is posed. Other share types leave
	/// that transform untouched.
	/// </summary>
	public void Show(object dataObj, TencentShareType mShareType)
	{
		PuzzleData mPuzzleData = (PuzzleData)dataObj;
		ShowPuzzle(mPuzzleData);
		if (mShareType == TencentShareType.PuzzleFinish)
		{
			// The two-argument Vector3 constructor sets z to 0.
			frameContainer.transform.parent.localPosition = new Vector3(-77f, 52f);
			frameContainer.transform.parent.localScale = new Vector3(0.46f, 0.46f, 0.46f);
			frameContainer.transform.parent.localEulerAngles = new Vector3(0f, 0f, 6f);
		}
		else if (mShareType == TencentShareType.PuzzleOnline)
		{
			frameContainer.transform.parent.localPosition = new Vector3(-45f, 56f);
			frameContainer.transform.parent.localScale = new Vector3(0.5f, 0.5f, 0.5f);
			frameContainer.transform.parent.localEulerAngles = new Vector3(0f, 0f, 13f);
		}
	}

	private void ShowPuzzle(PuzzleData mPuzzleData)
	{
		if (mPuzzleData == null)
		{
			return;
		}
		int num = 0;
		// flag is true for a piece that is on the frame, and it is passed as the grey-status
		// argument.
		bool flag = false;
		for (int i = 0; i < mPuzzleData.totalPuzzleList.Count; i++)
		{
			if (!mPuzzleData.isOnFrame[i])
			{
				num++;
				flag = false;
			}
			else
			{
				flag = true;
			}
			// Piece i maps to child i of frameContainer, then that child's first child.
			// frameContainer, isOnFrame and the puzzle sprites must each have at least
			// totalPuzzleList.Count entries, or indexing throws.
			UnityEngine.UI.Image component = frameContainer.transform.GetChild(i).GetChild(0).GetComponent<UnityEngine.UI.Image>();
			component.sprite = Global.assets.puzzle.Sprites[i];
			Utils.SetImageGreyStatus(component, flag);
		}
	}
}
public class PhotoSteal : MonoBehaviour
{
	public HeadImage mHeadImage;

	public HeadImage mFheadImage;

	public UnityEngine.UI.Text stealNumText;

	public void Show(object dataObj)
	{
		// The friend's head URL comes from platformHeadUrl, not from a headUrl field.
		StealData stealData = (StealData)dataObj;
		mHeadImage.SetHead(Global.userData.head, Global.userData.headUrl, null);
		mFheadImage.SetHead(stealData.head, stealData.platformHeadUrl, null);
	}
}
public class PhotoWanted : MonoBehaviour
{
	public HeadImage mHeadImage;

	public HeadImage mFheadImage;

	public void Show(object dataObj)
	{
		PhotoHeadData photoHeadData = (PhotoHeadData)dataObj;
		mHeadImage.SetHead(Global.userData.head, Global.userData.headUrl, null);
		mFheadImage.SetHead(photoHeadData.head, photoHeadData.headUrl, null);
	}
}
/// <summary>
/// One row of the boss damage list, showing a nick and a damage number. The data setter fills both
/// texts from one DungeonDamageInfo. The write-only userName and damageNumber properties write text
/// directly and leave mData unchanged.
/// </summary>
public class UI_DamageItem : MonoBehaviour
{
	[SerializeField]
	private UnityEngine.UI.Text damage;

	[SerializeField]
	private UnityEngine.UI.Text nick;

	[SerializeField]
	private GameObject line;

	[SerializeField]
	private Animator cannonIcon;

	private DungeonDamageInfo mData;

	public DungeonDamageInfo data
	{
		set
		{
			mData = value;
			userName = mData.name;
			damageNumber = mData.damage;
		}
		get
		{
			return mData;
		}
	}

	/// <summary>
	/// Applies fixed text colors at full alpha, shows or hides the line, and sets the preferred
	/// width to 320 when showBg is true or 200 otherwise.
	/// </summary>
	public void SetColor(bool showLine = false, bool showBg = false)
	{
		damage.color = new Color32(125, 58, 6, byte.MaxValue);
		nick.color = new Color32(185, 81, 0, byte.MaxValue);
		line.SetActive(showLine);
		GetComponent<UnityEngine.UI.LayoutElement>().preferredWidth = ((!showBg) ? 200f : 320f);
	}

	public int damageNumber
	{
		set
		{
			damage.text = value.ToString();
		}
	}

	/// <summary>
	/// Setting true fires the "show" trigger each time. Setting false does nothing.
	/// </summary>
	public bool isPlayCannonIconAni
	{
		set
		{
			if (value)
			{
				cannonIcon.SetTrigger("show");
			}
		}
	}

	public string userName
	{
		set
		{
			nick.text = value;
		}
	}
}
