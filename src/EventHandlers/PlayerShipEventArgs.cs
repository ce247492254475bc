/*
 * Event argument type for player-ship events; like its base, it carries no data.
 */
namespace PewEngine.EventHandlers
{
    public class PlayerShipEventArgs : GameEventArgs
    {
    }
}
