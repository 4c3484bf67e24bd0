/*
 * Bool grid indexed by two ints, with a change event and a parameterless change hook.
 */
using System;

public interface IPlayerPreferenceArray2DBool{
	event Action<int,int,bool> onchange;
	void addOnChange(Action a);

	bool this [int index1,int index2] {
		get;
		set;
	}
}
