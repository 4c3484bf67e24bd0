/*
 * Two ad formats, BANNER at 1 and SQUARE following at 2.
 */
using UnityEngine;

namespace PluginProps
{
	public enum AdUserType
	{
		BANNER = 1,
		SQUARE
	}
}
