/*
 * Shows a popup for each kind of puzzle piece the player receives, one kind at a time. Callers
 * pass a Hashtable of piece number to count, and the counts merge into a shared queue. Only the
 * call that finds the queue empty runs the display loop. That loop waits for a suitable camera
 * state, shows pieces in ascending number order, and holds each piece until Claim hides the popup.
 * Claim closes the popup, hands the piece image to a fly-to effect and releases the loop for the
 * next piece.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using LitJson;

public class UIPuzzlePieceGet : MonoBehaviour
{
    public Popup popUp;
    public Text pieceCount;
    public Text pieceCode;
    public Image img;
    public Image flyImg;
    public Transform flyEndTran;

    public RectTransform m_PieceRoot;

    private Vector2[] m_PiecePositionArray;
    private GameTrigger trigger;
    /// <summary>
    /// Set true while one piece's popup is open; Close clears it, which lets Show's loop move on to
    /// the next queued piece.
    /// </summary>
    public static bool visible = false;
    /// <summary>
    /// Queue of piece number to pending count; GetPuzzleListKey only reads keys 1 to 9.
    /// </summary>
    private Dictionary<int, int> puzzleList = new Dictionary<int, int>();
    private static GameAssetRequest request;
    public static UIPuzzlePieceGet mInstance;
    private Vector3 startPos;
    private Vector3 endPos;

    /// <summary>
    /// Loads and instantiates the prefab on first use only, then hands the pieces to Show on the
    /// single shared instance.
    /// </summary>
    public static IEnumerator Init(Hashtable hash)
    {
        if (mInstance == null)
        {
            request = GameAssets.LoadAsync<GameObject>("PuzzleGet/UI_PuzzlePieceGet");
            yield return request;
            mInstance = Instantiate(request.asset as GameObject).GetComponent<UIPuzzlePieceGet>();
        }
        yield return mInstance.Show(hash);
    }

    void Awake()
    {
        flyImg.gameObject.SetActive(false);
    }

    /// <summary>
    /// Merges counts into the queue, adding to an existing entry: {3:1} plus {3:2, 5:1} gives {3:3,
    /// 5:1}. Keys and values must be boxed ints, or the casts throw.
    /// </summary>
    void EnQueue(Hashtable hash)
    {
        foreach (System.Collections.DictionaryEntry kvp in hash)
        {
            if (puzzleList.ContainsKey((int)kvp.Key))
            {
                puzzleList[(int)kvp.Key] += (int)kvp.Value;
            }
            else
            {
                puzzleList.Add((int)kvp.Key, (int)kvp.Value);
            }
        }
    }

    private IEnumerator Show(Hashtable hash)
    {
        // Only the call that finds the queue empty runs the loop below. A call made while pieces
        // are still queued just merges its counts, and the running loop picks them up because it
        // rechecks the queue on each pass.
        if (puzzleList.Count == 0)
        {
            EnQueue(hash);
            if (Global.assets.puzzle == null)
            {
                yield return PuzzleAssets.LoadPuzzleAssets();
            }

            InitPiecesPosition();

            //活动地图状态不展示
            while (Global.camera.status != CameraStatus.Play && Global.camera.status != CameraStatus.Island && Global.camera.status != CameraStatus.MapGold && Global.camera.status != CameraStatus.Map || Global.isFindingNewIsland || Global.busy || Global.userData.guide != 0 || MapShipGuide.isGuiding)
            {
                // Since && binds tighter than ||, this waits until the camera is in one of the
                // four listed states and none of the finding, busy, guide or guiding flags is set.
                yield return null;
            }

            flyImg.gameObject.SetActive(false);
            flyImg.transform.localScale = Vector3.one * 0.7f;
            flyImg.transform.position = img.transform.position;
            flyImg.sprite = img.sprite;

            while (GetPuzzleListKey != -1)
            {
                int key = GetPuzzleListKey;
                // Pieces are numbered from 1 while the sprite and position arrays start at 0, so
                // piece 1 uses Sprites[0].
                int index = key - 1;
                img.sprite = Global.assets.puzzle.Sprites[index];
                img.SetNativeSize();
                SetPiecePosition(index);
                pieceCount.text = "X " + puzzleList[key].ToString();
                pieceCode.text = string.Format(Language.GetText("UI.Puzzle.PieceGet"), key);
                // Removed before the wait, so GetPuzzleListKey moves on to the next number once
                // this one is claimed.
                puzzleList.Remove(key);
                visible = true;
                // The trigger is built once, around ShowPiece, and reused for every piece; Close
                // completes it.
                if(trigger == null)
                    trigger = new GameTrigger(ShowPiece);
                trigger.Invoke();
                // Claim starts Close, which sets visible false and lets the loop continue.
                while (visible)
                {
                    yield return null;
                }
            }
            // Empties the caller's table after all queued pieces are shown.
            hash.Clear();
            yield break;
        }

        EnQueue(hash);
    }

    /// <summary>
    /// Returns the lowest piece number from 1 to 9 that is still queued, or -1 when none is; other
    /// keys are never picked.
    /// </summary>
    int GetPuzzleListKey
    {
        get
        {
            for (int i = 1; i < 10; ++i)
            {
                if (!puzzleList.ContainsKey(i)) continue;
                return i;
            }
            return -1;
        }
    }

    private void InitPiecesPosition()
    {
        // Filled once per instance; later calls keep the existing array.
        if (m_PiecePositionArray != null)
            return;

        // One anchored offset for each of the nine pieces, read by SetPiecePosition with the
        // zero-based index.
        m_PiecePositionArray = new Vector2[9];

        m_PiecePositionArray[0] = new Vector2(12.4f, 6.7f);
        m_PiecePositionArray[1] = new Vector2(2, -1.7f);
        m_PiecePositionArray[2] = new Vector2(-7, 4.7f);
        m_PiecePositionArray[3] = new Vector2(-0.3f, 5.4f);
        m_PiecePositionArray[4] = new Vector2(0.6f, 5.4f);
        m_PiecePositionArray[5] = new Vector2(0.6f, 5.4f);
        m_PiecePositionArray[6] = new Vector2(13.5f, 5.4f);
        m_PiecePositionArray[7] = new Vector2(0.6f, 5.4f);
        m_PiecePositionArray[8] = new Vector2(-12, 5.4f);
    }

    private void SetPiecePosition(int index)
    {
        m_PieceRoot.anchoredPosition = m_PiecePositionArray[index];
    }

    void ShowPiece()
    {
        // Tells listeners the puzzle activity has a notice; UIPuzzleReward.Claim sends the same
        // event with notice false.
        EventCenter.Invoke("ActivitiesUpdate", Utils.Hash("id", "pic", "notice", true));
        AudioPlayer.Play("cong.mp3");
       
        CoroutineProxy.Start(popUp.Show());
    }

    /// <summary>
    /// Waits for the popup to finish hiding before the fly effect, then completes the trigger and
    /// clears visible so Show moves on.
    /// </summary>
    private IEnumerator Close()
    {
        yield return popUp.Hide();
        PieceFly();
        trigger.Complete();
        visible = false;
    }

    public void Claim()
    {
        CoroutineProxy.Start(Close());
    }


    /// <summary>
    /// Queues one of each of the nine pieces and shows them the same way Init does.
    /// </summary>
    public static IEnumerator InitByIce()
    {
        Hashtable hash = new Hashtable();
        hash[1] = 1;
        hash[2] = 1;
        hash[3] = 1;
        hash[4] = 1;
        hash[5] = 1;
        hash[6] = 1;
        hash[7] = 1;
        hash[8] = 1;
        hash[9] = 1;

		if (mInstance == null)
        {
            request = GameAssets.LoadAsync<GameObject>("PuzzleGet/UI_PuzzlePieceGet");
            yield return request;
            mInstance = Instantiate(request.asset as GameObject).GetComponent<UIPuzzlePieceGet>();
        }
        yield return mInstance.Show(hash);
    }

    public void PieceFly()
    {
        // The fly event is only raised in the Play and Island camera states; in the others the
        // piece gets no fly effect.
        if (Global.camera.status == CameraStatus.Play || Global.camera.status == CameraStatus.Island)
        {
            flyImg.sprite = img.sprite;
            flyImg.gameObject.SetActive(false);
            Hashtable hash = new Hashtable();
            hash["sprite"] = img.sprite;
            hash["startTransform"] = img.transform;

            EventCenter.Invoke("FlyImage4Piece", hash);
        }
    }

    GameObject CreatePiece()
    {
        // Builds a scene object that draws the current piece sprite at a fixed scale.
        GameObject piece = new GameObject();
        piece.AddComponent<SpriteRenderer>();
        piece.GetComponent<SpriteRenderer>().sprite = img.sprite;

        piece.transform.localScale = Vector3.one * 0.2182189f;
        return piece;
    }

    void OnDestroy() { request.Unload(); }
}

/// <summary>
/// Moves a piece along a Bezier curve as linear changes.
/// </summary>
public class PieceFly
{
    public GameObject piece;
    private float mLinear;
    public Vector3 startPos;
    public Vector3 secondPos;

    public float linear
    {
        get { return mLinear; }
        set
        {
            mLinear = value;
            if (piece != null)
            {
                // The curve runs from startPos through secondPos to the position of the second
                // child of the activity container, so setting linear repositions the piece at
                // once.
                piece.transform.position = Bezier.GetPoint(startPos, secondPos, ActivityCenter.mInstance.container.GetChild(1).position, linear);
            }
        }
    }
}
