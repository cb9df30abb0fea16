/*
 * Drives one activity-entry button from an ExtData record. Init stores the record and refreshes
 * the icon, and Start hooks the click to the base OnBtnClick and hides the red point. updateData
 * runs after the base check passes: it shows or hides the button and the red point and raises the
 * dungeon invite event. For every id except "box" it also switches between the reward and hidden
 * states.
 */
using UnityEngine;
using LitJson;
using UnityEngine.Events;
using Holoville.HOTween;
using UnityEngine.UI;

public class ExtButton:ActBtnBase
{
    /// <summary>
    /// Reads the base _data as ExtData, so the cast fails if anything else was stored there.
    /// </summary>
    private new ExtData data
    {
        get{return (ExtData)_data;} 
        set{_data=value;}
    }

    public string id 
    {
        get{
            return  data.id;
        }
    }
    private Animator btnAnimator
    {
        // Found on first access and then cached in mBtnAnimator.
        get{
            if(mBtnAnimator==null)
            {
                mBtnAnimator = transform.FindChild("content/Button").GetComponent<Animator>();
            }
            return mBtnAnimator;
        }
    }
    private Animator mBtnAnimator;

    void Start()
    {
        transform.FindChild("content/Button").GetComponent<Button>().onClick.AddListener(Onclick);
        RectTransform tempr = transform.FindChild("content/redPoint") as RectTransform;
        tempr.gameObject.SetActive(false);
        // Places the red point at (36,36) from its anchors.
        tempr.anchoredPosition = new Vector2(36,36);
        transform.FindChild("bg").gameObject.SetActive(true);
    }

    private void Onclick()
    {
        OnBtnClick();
    }

    public void Init(ExtData data)
    {
        _data = data;
        ChangeIconAndContent();
    }

    
    public override bool updateData()
    {
        // If the base update refuses, the view is left untouched and false is passed on.
        if(!base.updateData())
            return false;
        
        gameObject.SetActive(data.isShow);
        transform.FindChild("content/redPoint").gameObject.SetActive(data.notice);
        if(data.notice)
        {
            ActiveNoticeEvent();
        }
        // "box" keeps its current state. Every other id goes to CanReward when notice is set and
        // to Hide otherwise.
        if(!data.id.Equals("box"))
        {
            if(data.notice)
                CanReward();
            else
                Hide();
        }
        return true;
    }

    private void ActiveNoticeEvent()
    {
        switch(data.id)
        {
            case("dungeon"):
            if(data.dungeonInviteData.needRefresh)
            {
                // The flag is cleared before invoking, so later updates with notice still on do
                // not raise the same invite again.
                data.dungeonInviteData.needRefresh = false;
                EventCenter.Invoke(@"DungeonBeInvite",data.dungeonInviteData);
            }
            break;
        }
    }


}
