/*
 * Defines a powered module that restores hull on its parent ship while the hull is below maximum.
 * Each Update runs the base update first, then, if enabled and damaged, takes power from the
 * generator GetAvailableGenerator returns and adds hull, with both amounts scaled by elapsed
 * seconds.
 */
using Ralvero.Common;
using Ralvero.Common.Asset;
using System;
using System.Linq;
using System.Text;
using PewEngine.Ships;

namespace PewEngine.Modules.Equipment
{
    public class HullRepairSystem : PoweredEquipment, IDeepCloneable
    {
        public float RepairRate { get; set; }

        public override StringBuilder StatsAndDescription
        {
            get
            {
                var sb = new StringBuilder();
                sb.Append(Name + Environment.NewLine);
                sb.Append("Price: " + Price + Environment.NewLine);
                sb.Append("Repair rate: " + RepairRate + "/s" + Environment.NewLine);
                sb.Append("Power required: " + PowerRequired + "/s" + Environment.NewLine);
                sb.Append("Mass: " + MassTotal + Environment.NewLine + Environment.NewLine);
                sb.Append(Description + Environment.NewLine);
                return sb;
            }
        }

        /// <summary>
        /// Does nothing when disabled, when the hull is already full, or when no generator is
        /// returned. With RepairRate 5, PowerRequired 2 and a 0.1 s frame, hull rises by 0.5 and
        /// the generator loses 0.2 power.
        /// </summary>
        public override void Update(UpdateContext context)
        {
            base.Update(context);

            if (Enabled && ParentMount.ParentShip.HullRemaining < ParentMount.ParentShip.HullMax)
            {
                var generator = GetAvailableGenerator(context);
                if (generator != null)
                {
                    generator.PowerAvailable -= PowerRequired * (float)context.GameTime.ElapsedGameTime.TotalSeconds;
                    ParentMount.ParentShip.HullRemaining += RepairRate * (float)context.GameTime.ElapsedGameTime.TotalSeconds;

                    // Caps the gain so a large frame step cannot push HullRemaining past HullMax.
                    if (ParentMount.ParentShip.HullRemaining > ParentMount.ParentShip.HullMax)
                    {
                        ParentMount.ParentShip.HullRemaining = ParentMount.ParentShip.HullMax;
                    }
                }
            }
        }

        /// <summary>
        /// The module has no visual; the override draws nothing.
        /// </summary>
        public override void Draw(DrawContext context)
        {

        }

        /// <summary>
        /// Carries PowerRequired and RepairRate along with the shared equipment fields; the sprite
        /// asset is cloned and ParentMount is shared.
        /// </summary>
        public override object Clone()
        {
            return new HullRepairSystem
            {
                Angle = Angle,
                CoolDown = CoolDown,
                Enabled = Enabled,
                Mass = Mass,
                Name = Name,
                ParallaxLayer = ParallaxLayer,
                ParentMount = ParentMount,
                Position = Position,
                Price = Price,
                PowerRequired = PowerRequired,
                RepairRate = RepairRate,
                Sprites = Sprites.Clone() as Asset<Sprite>,
                Visible = Visible,
                Description = Description
            };
        }
    }
}
