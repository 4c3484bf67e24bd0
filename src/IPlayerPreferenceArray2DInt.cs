/*
 * Int grid indexed by two ints, with a change event and a parameterless change hook.
 */
using System;

public interface IPlayerPreferenceArray2DInt{
	event Action<int,int,int> onchange;
	void addOnChange(Action a);

	int this [int index1,int index2] {
		get;
		set;
	}
}
