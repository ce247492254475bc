/*
 * Event argument type for player events; it carries no data beyond its base.
 */
namespace PewEngine.EventHandlers
{
    public class PlayerEventArgs : GameEventArgs
    {
    }
}
