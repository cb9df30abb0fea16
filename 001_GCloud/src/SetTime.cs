/*
 * Sets the renderer material's _Percent to (local hour + 1) / 24 at start, e.g. 0.5 at 11:00.
 */
using UnityEngine;
using System.Collections;
using XLua;

public class SetTime : MonoBehaviour
{
	int hour = 0;
    void Start()
	{

		// 获得角色身上的材质。然后根据当前时间 设置 shader的参数
		gameObject.GetComponent<MeshRenderer>().material.SetFloat("_Percent", ((float)(System.DateTime.Now.Hour + 1))/24f);
	}

	IEnumerator Start_Debug()
	{
		while (true) {
			yield return new WaitForSeconds(1);
			// Steps through every hour once per second, giving 0, 1/24, up to 23/24, and then
			// wraps.
			gameObject.GetComponent<MeshRenderer>().material.SetFloat("_Percent", (hour++ % 24) / 24f);
		}
	}
}
