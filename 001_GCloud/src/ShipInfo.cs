/*
 * Holds two integer values, money and reward, each behind a plain get and set property.
 */
using UnityEngine;


public class ShipInfo {

	private int money;
	private int reward;

	public int Money {
		get {
			return money;
		}
		set {
			money = value;
		}
	}

	public int Reward {
		get {
			return reward;
		}
		set {
			reward = value;
		}
	}
}
