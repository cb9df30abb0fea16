/*
 * Static helpers that show localized top tips for two seconds for puzzle sending, sharing and
 * invites. SendPuzzleFaile maps server codes -8 to -11 to messages. Any other code leaves str
 * empty so no tip appears, and its json argument is never read.
 */
using UnityEngine;
using LitJson;

public class UIPuzzleTopTip
{
	
	public static void TencentCallBackSuccess()
	{
		TopTip.Show( Language.GetText("Tencent.share.Succ"), 2.0f );
	}
	
	public static void NotOfficNotice ()
	{
		TopTip.Show(Language.GetText("UI.Puzzle.send.noOffice"), 2.0f);
	}
	
	public static void SendPuzzleFaile( int ret, JsonData json )
	{
		string str = string.Empty; 
		
		switch(ret){
			case -8:
				str = Language.GetText("UI.Puzzle.send.candSentSameId");//不能重复发同一份碎片
			break;
			
			case -9:
				str = Language.GetText("UI.Puzzle.send.sentFull");
			break; 
			
			case -10:
				str = string.Format(Language.GetText("UI.Puzzle.send.cantSentMoreTimes"));//赠送碎片次数限制
				break;
				
			case -11:
				str = Language.GetText("UI.Puzzle.send.ReceivedPuzzleCanNotSend");//不能发送（碎片在背包里未领取）
			break;
		}
		
		
		// Skips the tip for unmapped codes, which leave str empty.
		if(!string.IsNullOrEmpty(str))
			TopTip.Show(str, 2.0f);
	}
	
	public static void SendPuzzleSussecc ()
	{
		TopTip.Show(Language.GetText("UI.Puzzle.SentToptip"), 2.0f);
	}
	
	public static void InviteFail()
	{
		TopTip.Show( Language.GetText("Tencent.invite.fail"), 2.0f );
	}	
	
	public static void GetPuzzlesAtLimitMySelf()
	{
		TopTip.Show( Language.GetText("UI.Puzzle.GetPuzzlesAtLimitMySelf"), 2.0f );
	}
	
}
