/*
 * Groups string constants, each a short scene key such as store, quick or vip.
 */
using UnityEngine;

public class ReportScene
{
	public const string Shop = "store";

	public const string Quick = "quick";

	public const string Wanted = "wanted";

	public const string FirstPay = "firstPay";

	public const string VIP = "vip";
}
