/*
 * Runs an on-screen log console that survives scene loads. While enabled, it receives Unity log
 * messages, skipping those with rank/get/, and appends each with a timestamp and a colour by type.
 * The text goes into the textList blocks in order, using a budget of about 10000 characters per
 * block. A downward swipe reopens the panel when GameCommand.showLogger is set. Button handlers
 * hide, show, clear, close, dim or hold auto-scroll. The static instance property creates the
 * console from a Resources prefab when none exists.
 */
using UnityEngine;
using UnityEngine.UI;

public class Logger : MonoBehaviour
{
    //컨텐츠 텍스트//
    public Text[] textList;
    //전체 패널//
    public GameObject panel;
	
    //알파 수정버튼//
    public Image alphaControll;
    //버튼 알파수정 그룹//
    public CanvasGroup buttonGroup;
    //전체패널 컨텐츠 알파수정 그룹//
    public CanvasGroup contentGroup;
    //스크롤 렉트//
    public ScrollRect contentPanelScrollRect;
    //지난거보기 버튼 이미지//
    public Image holdButtonImage;
    //낮은알파//
    public float lowAlpha = 0.4f;
    //높은알파//
    public float highAlpha = 0.9f;
    //누른상태//
    private bool isLowAlpha = false;
    //활성화 여부//
    private static bool mIsEnabled = false;
    //다음 텍스트 리스트 인덱스//
    private int textListIndex = 0;
    //전 로그 보기//
    private bool isHold = false;

    /// <summary>
    /// Set by the first Logger that wakes; later copies do not replace it.
    /// </summary>
    static Logger mInstance = null;

    void Awake()
    {
        DontDestroyOnLoad(this.gameObject);

        if (mInstance == null)
        {
            mInstance = this.GetComponent<Logger>();
        }

        alphaControll.color = new Color(1, 1, 1, highAlpha);
        buttonGroup.alpha = highAlpha;
    }

    void OnEnable()
    {
        // Subscribing here and unsubscribing in OnDisable ties log capture and the swipe gesture
        // to the component being active.
        Application.logMessageReceived += LogText;
        Lean.LeanTouch.OnFingerSwipe += OnFingerSwipe;
    }

    void OnDisable()
    {
        Application.logMessageReceived -= LogText;
        Lean.LeanTouch.OnFingerSwipe -= OnFingerSwipe;
    }

    private void OnFingerSwipe(Lean.LeanFinger finger)
    {
        Lean.SwipeDirection swipeDirection = finger.Direction;
        // The handler goes through the static instance, which creates a console if none exists.
        if (swipeDirection == Lean.SwipeDirection.Down && GameCommand.showLogger)
        {
            Logger.instance.OnShow();
        }
    }

    /// <summary>
    /// 디버그 로그/에러 로그/워닝 로그 받는 곳//
    /// </summary>
    /// <param name="condition"></param>
    /// <param name="stacktrace"></param>
    /// <param name="type"></param>
    public void LogText(string condition, string stacktrace, LogType type) {
        // The check uses the raw message length before the tags and timestamp are added, so a
        // block can end a little past this budget.
        int canIntoSize = 10000;

        // Once the index has passed the last block, later messages are dropped.
        if (textListIndex >= textList.Length)
        {
            return;
        }

        int emptySize = canIntoSize - textList[textListIndex].text.Length;

        string temp = condition;

        if(temp.Contains("rank/get/"))
        {
            return;
        }

        // A message that does not fit the current block's remaining space goes to the next block
        // whole. Example: with 9990 characters used, a 20-character message moves on.
        if (temp.Length > emptySize)
        {
            textListIndex++;
        }
        if (textListIndex >= textList.Length)
        {
            return;
        }
        if (type == LogType.Warning)
        {
            temp = "<color=#FFFF00>" + temp + "</color>";
        }
        else if (type == LogType.Error)
        {
            temp = "<color=#FF0000>" + temp + "</color>";
        }

        // Time.time gives seconds since startup, formatted like [0012.345].
        temp = "<color=#0000ffff>[" + Time.time.ToString("0000.000") + "]</color>" + temp + "\n";

        textList[textListIndex].text += temp;

        // Unless hold is on, snaps the scroll view to the bottom so the newest line is visible.
        if (!isHold)
            contentPanelScrollRect.normalizedPosition = new Vector2(0, 0);
    }

    /// <summary>
    /// 싱글톤 인스턴스 받아 오기//
    /// </summary>
    public static Logger instance
    {
        get
        {
            // Instantiating the prefab runs its Awake, which sets mInstance, so the getter returns
            // the new copy.
            if (mInstance == null)
            {
                GameObject loggerGameObject = Resources.Load<GameObject>("Prefabs/Logger");
                GameObject.Instantiate(loggerGameObject);
                loggerGameObject = null;
            }
            return mInstance;
        }
    }

    public static bool isEnabled
    {
        get { return mIsEnabled; }
        set { mIsEnabled = value; }
    }
    /// <summary>
    /// Close버튼 눌렀을시//
    /// </summary>
    public void OnClose()
    {
        // Destroying the object also fires OnDisable, which drops the log and swipe handlers.
        GameObject.Destroy(this.gameObject);
        GameCommand.showLogger = false;
    }
    /// <summary>
    /// Hide버튼 눌렀을시//
    /// </summary>
    public void OnHide()
    {
        panel.SetActive(false);
    }
    /// <summary>
    /// Clear 버튼 눌렀을시//
    /// </summary>
    public void OnClear()
    {
        for (int i = 0; i < textList.Length; ++i)
        {
            // Only the block texts are emptied; textListIndex is left where it is.
            textList[i].text = string.Empty;
        }
    }
    /// <summary>
    /// 출력버튼 눌렀을시//
    /// </summary>
    public void OnShow()
    {
        panel.SetActive(true);
    }
    /// <summary>
    /// 알파수정버튼 눌렀을시//
    /// </summary>
    public void OnAlphaChange()
    {
        // raycastTarget is set from the old state: dimming turns it off so touches pass through,
        // and restoring turns it on again.
        alphaControll.raycastTarget = isLowAlpha;

        isLowAlpha = !isLowAlpha;

        alphaControll.color = isLowAlpha ? new Color(1, 1, 1, lowAlpha) : new Color(1, 1, 1, highAlpha);
        buttonGroup.alpha = isLowAlpha ? lowAlpha : highAlpha;
        contentGroup.alpha = isLowAlpha ? lowAlpha : highAlpha;
    }
    /// <summary>
    /// 지난거 정지 버튼 눌렀을시//
    /// </summary>
    public void OnHold()
    {
        // While hold is on, LogText stops auto-scrolling so earlier lines can be read; the button
        // shows red.
        isHold = !isHold;
        if (isHold)
        {
            holdButtonImage.color = Color.red;
        }
        else
        {
            holdButtonImage.color = Color.white;
        }
    }
}
