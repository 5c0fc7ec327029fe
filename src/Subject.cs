/*
 * Declares a minimal observer pair in which a subject keeps observers and its Notify calls Update
 * on each one, passing itself.
 */
using System;

namespace BrainfuckStudio
{
	public interface ISubject
	{
		void Register(IObserver observer);
		void UnRegister(IObserver observer);
		void Notify();
	}

	public interface IObserver
	{
		void Update(ISubject sender);
	}
}
