/*
 * Disable choices, with DisableAfterReverse at -1, DoNotDisable 0 and DisableAfterForward 1.
 */
using UnityEngine;

namespace AnimationOrTween
{
	public enum DisableCondition
	{
		DisableAfterReverse = -1,
		DoNotDisable,
		DisableAfterForward
	}
}
