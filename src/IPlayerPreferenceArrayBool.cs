/*
 * Bool list indexed by one int, with a change event and a parameterless change hook.
 */
using System;

public interface IPlayerPreferenceArrayBool{
	event Action<int,bool> onchange;
	void addOnChange(Action a);

	bool this [int index] {
		get;
		set;
	}
}
