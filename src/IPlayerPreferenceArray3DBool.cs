/*
 * Bool grid indexed by three ints, with a change event and a parameterless change hook.
 */
using System;

public interface IPlayerPreferenceArray3DBool{
	event Action<int,int,int,bool> onchange;
	void addOnChange(Action a);

	bool this [int index1,int index2,int index3] {
		get;
		set;
	}
}
