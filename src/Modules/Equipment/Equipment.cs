namespace PewEngine.Modules.Equipment
{
    /// <summary>
    /// A module that can actively interact with its surroundings.
    /// Usually with power requirements.
    /// </summary>
    public abstract class Equipment : Module
    {
        /// <summary>
        /// Cooldown value stored for subclasses; this class does not read it.
        /// </summary>
        public int CoolDown { get; set; }
    }
}
