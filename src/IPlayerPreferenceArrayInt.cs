/*
 * Int list indexed by one int, with a change event and a parameterless change hook.
 */
using System;

public interface IPlayerPreferenceArrayInt{
	event Action<int,int> onchange;
	void addOnChange(Action a);

	int this [int index] {
		get;
		set;
	}
}
