/*
 * Ad screen positions, each valued as a distinct power of two from 1 to 64.
 */
using UnityEngine;

namespace PluginProps
{
	public enum AdPos
	{
		LEFT = 1,
		TOP,
		RIGHT = 4,
		BOTTOM = 8,
		CENTER_VERTICAL = 16,
		CENTER_HORIZONTAL = 32,
		CENTER = 64
	}
}
