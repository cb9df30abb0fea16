/*
 * Draws a health bar by scaling the width of hpObj's RectTransform to the remaining share of
 * totalHp, and writes "remaining/total" into the Hp label; set remainHp, then call UpdateLength.
 */
using UnityEngine;
using UnityEngine.UI;

public class DungeonHpManager : MonoBehaviour 
{
    public GameObject hpObj;

    public Text Hp;

    public int totalHp = 1;//总血量 
    
    private float mRemainHp;//当前血量，而具体显示的是float的整数值，剩余血量显示取整 
    private float maxSize;

    public int remainHp
    {
        get
        {
            return (int)mRemainHp;
        }
        set      
        {
            mRemainHp = value;          
        }
    }

    public void UpdateLength()
    { 
        //第一次进来的时候去拿大小 
        if (maxSize == 0)
        {
            // A width of 0 means it has not been captured yet, so the first call stores the full
            // width.
            maxSize = hpObj.transform.GetComponent<RectTransform>().sizeDelta.x; 

        }
        // For example, with maxSize 200, mRemainHp 50 and totalHp 100, the width becomes 100.
        Vector2 newSize = new Vector2(maxSize * (mRemainHp / totalHp), hpObj.GetComponent<RectTransform>().sizeDelta.y); 
        hpObj.transform.GetComponent<RectTransform>().sizeDelta = newSize;
        Hp.text = string.Format("{0}/{1}",remainHp,totalHp);     
    }
}
