/*
 * Base for equipment that draws power. It offers two ways to pick the first active generator on
 * the parent ship that can cover PowerRequired.
 */
using System.Linq;
using Microsoft.Xna.Framework;

namespace PewEngine.Modules.Equipment
{
    using Ralvero.Common;

    using PewEngine.Ships;

    public abstract class PoweredEquipment : Equipment
    {
        public int PowerRequired { get; set; }

        protected internal Generator GetAvailableGenerator()
        {
            // Compares against the whole PowerRequired. DefaultIfEmpty(null) together with the
            // null filter makes the result null when no generator qualifies.
            return this.ParentMount.ParentShip.GetActiveModules<Generator>().DefaultIfEmpty(null).FirstOrDefault(gen => gen != null && gen.PowerAvailable >= this.PowerRequired);
        }

        protected internal Generator GetAvailableGenerator(UpdateContext context)
        {
            // Per-frame need: PowerRequired 50 over a 0.02 s frame is 1.0. A generator with 1.0
            // left qualifies here but not in the overload above.
            float powerRequirement = this.PowerRequired*(float)context.GameTime.ElapsedGameTime.TotalSeconds;

            return this.ParentMount.ParentShip.GetActiveModules<Generator>().DefaultIfEmpty(null).FirstOrDefault(gen => gen != null && gen.PowerAvailable >= powerRequirement);
        }
    }
}
