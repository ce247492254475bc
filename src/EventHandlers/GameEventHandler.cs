/*
 * Declares game event delegates taking a sender and arguments, plain or generic.
 */
using System;
namespace PewEngine.EventHandlers
{
	public delegate void GameEventHandler(object sender, GameEventArgs e);
	public delegate void GameEventHandler<TEventArgs>(object sender, TEventArgs e) where TEventArgs : EventArgs;
}
