/*
 * Shows the player's money and counts it toward a new value in steps. OnMoneyChanged sets the goal
 * and a step size, and Update applies one step every third frame until the goal is within one
 * step, then snaps to it and stops the animator. OnEnable and the GameStart event reset the
 * display to the stored money with no counting.
 */
using System.Text;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class MainUIMoney : MonoBehaviour
{
    public Text text;
    public Animator animator;

    /// <summary>
    /// mMoney is the shown value, goalMoney the target and delta the step, zero when idle.
    /// </summary>
    private long mMoney;
    private long goalMoney;
    private long delta;
    private const int maxFrameCount = 15;
    private StringBuilder _strBuilder = new StringBuilder(64);

    private void Awake()
    {
        EventCenter.AddListener("GameStart", OnGameStart);
        EventCenter.AddListener("MoneyChanged", OnMoneyChanged);
    }

    void Update()
    {
        if (delta != 0)
        {
            // Stepping every third frame makes the 15 steps take about 45 frames.
            if (Time.frameCount % 3 == 0)
            {
                // Snapping once the gap is no larger than one step keeps a step that does not
                // divide the gap from overshooting.
                if (Mathf.Abs(money - goalMoney) <= Mathf.Abs(delta))
                {
                    delta = 0;
                    animator.enabled = false;
                    money = goalMoney;
                }
                else
                {
                    money += delta;
                }
            }
        }
    }

    private void OnEnable()
    {
        delta = 0;
        animator.enabled = false;
        money = goalMoney = Global.userData.Money.Value;
    }

    private void OnDestroy()
    {
        EventCenter.RemoveListener("GameStart", OnGameStart);
        EventCenter.RemoveListener("MoneyChanged", OnMoneyChanged);
    }

    private void OnGameStart(object args)
    {
        animator.enabled = false;
        money = goalMoney = Global.userData.Money.Value;
    }

    private void OnMoneyChanged(object args)
    {
        // args must be a boxed long; any other type throws on unboxing.
        goalMoney = (long)args;
        delta = (goalMoney - money) / maxFrameCount;
        // Rounds the step toward zero to a multiple of 100, e.g. 1000 to 5000 gives 4000/15 = 266,
        // then 200; a drop of 4000 gives -200.
        delta -= delta % 100;
        // Gaps under 1500 round to a zero step, e.g. 1400/15 = 93 becomes 0, so the new value is
        // shown at once.
        if (delta == 0)
        {
            animator.enabled = false;
            money = goalMoney;
        }
        else
        {
            animator.enabled = true;
        }
    }


    long money
    {
        set
        {
            // Skips reformatting the text when the value is unchanged.
            if (mMoney == value)
                return;

            mMoney = value;
            text.text = Utils.FormatMoneyString(mMoney.ToString());
        }

        get { return mMoney; }
    }
}
