using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// HideList is 0 and is the default, so an unset value keeps the activity out of the list.
/// </summary>
public enum ActivityType
{
	HideList, //活动列表中不显示(灰度服)
	ActServerList, //活动条活动显示
	ExtList, //特殊入口
	ActList, //普通活动列表
	PayServerList, //运营服活动列表
	TaskList,		//新手入口
}
