/*
 * Common abstract base for the game's event argument types; it adds no members to EventArgs.
 */
namespace PewEngine.EventHandlers
{
    using System;

    public abstract class GameEventArgs : EventArgs
    {
    }
}
