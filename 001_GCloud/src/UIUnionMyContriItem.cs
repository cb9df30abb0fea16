/*
 * Shows a "current/total" counter, orange while current is below the total and green once it
 * reaches or passes it. AddNum adds to the stored current value and redraws through SetData.
 * Example: SetData(3,5) gives an orange "3/5"; AddNum(2) then gives a green "5/5".
 */
using UnityEngine;
using UnityEngine.UI;

public class UIUnionMyContriItem : MonoBehaviour {

    public Text foodNameLabel;
    public Text FoodNumLabel;
    private int currentNum;
    private int tatol;


    public void SetData(int _currentNum,int _tatol)
    {
        currentNum = _currentNum;
        tatol = _tatol;
        string str = string.Format("{0}/{1}", currentNum, tatol);
        if (currentNum < tatol)
        {
            str = string.Format("<color=#FD6C04>{0}</color>", str);
        }
        else 
        {
            str = string.Format("<color=#2dc000>{0}</color>", str);
        }
        FoodNumLabel.text=str;
    }
    /// <summary>
    /// Relies on the total kept by an earlier SetData; before one, the total is 0.
    /// </summary>
    public  void AddNum(int addNum) 
    {
        currentNum += addNum;
        SetData(currentNum,tatol);
    }
}
