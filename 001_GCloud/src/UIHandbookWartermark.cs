/*
 * Fills the watermark that goes on a shared handbook page with the player's nickname, stars, lit
 * count and island progress.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIHandbookWartermark: MonoBehaviour {
    [SerializeField]
    private Text nick;
    [SerializeField]
    private Text level;
    [SerializeField]
    private Text txtSchedule;
    [SerializeField]
    private Slider schedule;

    public void Show() {
        gameObject.SetActive(true);
        nick.text = Utils.ShortenNick(Global.userData.nick, 6);
        level.text = Global.userData.stars.ToString();
        txtSchedule.text = string.Format("{0}/{1}", HandbookMgr.Instance.LightenNum, Global.userData.maxIslandId);
        // The float cast avoids integer division: island 3 of a maximum of 12 gives 0.25.
        schedule.value = Global.islandData.islandId / (float)Global.userData.maxIslandId;
    }
}
