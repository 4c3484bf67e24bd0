/*
 * DateTime list indexed by one int, with a change event and a parameterless change hook.
 */
using System; 

public interface IPlayerPreferenceArrayDateTime{
	event Action<int,System.DateTime> onchange;
	void addOnChange(Action a);

	System.DateTime this [int index] {
		get;
		set;
	}
}
