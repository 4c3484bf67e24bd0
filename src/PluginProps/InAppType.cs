/*
 * Eight in-app purchase outcomes, numbered 0 to 7 in declaration order.
 */
using UnityEngine;

namespace PluginProps
{
	public enum InAppType
	{
		InAppNoPayment,
		InAppNoWantToBuy,
		InAppWantToBuy,
		InAppFailed,
		InAppRestored,
		InAppRestoredFailed,
		InAppBuyed,
		InAppRefound
	}
}
