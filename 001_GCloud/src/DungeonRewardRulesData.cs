/*
 * Holds one dungeon reward rule: a description, money and energy ranges, a random-resource value
 * and resource text.
 */
using UnityEngine;

public class DungeonRewardRulesData {
	public string innerDesc;
	public int minMoney;
	public int maxMoney;
	public int minEnergy;
	public int maxEnergy;
	public int randomRsc;		//随机得物资
	public string rscText;
	public DungeonRewardRulesData() {

	}

	public DungeonRewardRulesData(string desc,int minM,int maxM,int minE,int maxE,int isRsc,string rsc = ""){

		if (desc != null) {
			innerDesc = desc;
		}
		// A range is kept only when both bounds are positive; otherwise both stay 0.
		if (minM > 0 && maxM > 0) {
			minMoney = minM;
			maxMoney = maxM;
		}
		if (minE > 0 && maxE > 0) {
			minEnergy = minE;
			maxEnergy = maxE;
		}
		randomRsc = isRsc;
		rscText = rsc;
	}
}
