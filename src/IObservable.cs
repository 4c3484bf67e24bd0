/*
 * Contract for a readable value of type T with observer callbacks added and removed.
 */
using System;
public interface IObservable <T> {
	T Get();
	void addObserver(Action<T> act);
	void removeObserver(Action<T> act);

}
