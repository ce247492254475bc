/*
 * Powered equipment that, on each frame it is enabled and finds a generator with enough power,
 * drains that generator. It then removes heat from every occupied mount on its ship whose module
 * is of type T. The frame's cooling is shared equally among those modules.
 */
namespace PewEngine.Modules.Equipment
{
    using System;
    using System.Text;

    using Ralvero.Common;
    using Ralvero.Common.Asset;

    using Microsoft.Xna.Framework;

    /// <summary>
    /// Because T is constrained to ITemperatureModule, the cast in Update succeeds for every
    /// matched module.
    /// </summary>
    public class CoolingSystem<T> : PoweredEquipment, ICoolingSystem where T : ITemperatureModule
    {
        public int CoolingCapacity { get; set; }

        public override StringBuilder StatsAndDescription
        {
            get
            {
                var stuff = new StringBuilder();

                stuff.Append(this.Name + Environment.NewLine);
                stuff.Append("Price: " + this.Price + Environment.NewLine);
                stuff.Append("Cooling capacity: " + this.CoolingCapacity + "/s" + Environment.NewLine);
                stuff.Append("Mass: " + this.MassTotal + Environment.NewLine + Environment.NewLine);
                stuff.Append(this.Description + Environment.NewLine);

                return stuff;
            }
        }

        public override void Update(UpdateContext context)
        {
            base.Update(context);

            if (this.Enabled)
            {
                // Let's just take the first generator that has some power left for now
                var generator = this.GetAvailableGenerator(context);

                if (generator != null)
                {
                    // Power drain scales with frame time: PowerRequired 50 over a 0.02 s frame
                    // takes 1.0 from the generator.
                    generator.PowerAvailable -= this.PowerRequired * (float)context.GameTime.ElapsedGameTime.TotalSeconds;

                    var coolingAmount = this.CoolingCapacity * (float)context.GameTime.ElapsedGameTime.TotalSeconds;

                    // The matching modules are found again every frame, so modules added or
                    // removed take effect on the next Update.
                    var mountPoints = this.ParentMount.ParentShip.MountPoints.FindAll(x => x.IsOccupied && x.Module is T);

                    // Cooling is split evenly: a capacity of 100 over a 0.016 s frame gives 1.6,
                    // so each of two matching modules cools by 0.8. With no match the list is
                    // empty and no division runs.
                    mountPoints.ForEach(x => (x.Module as ITemperatureModule).Heat.CoolDown(coolingAmount / mountPoints.Count));
                }
            }
        }

        public override void Draw(DrawContext context)
        {
            // Do nothing as no SPRITEZ!!!!
        }

        public override object Clone()
        {
            // Sound and Sprites are copied through their own Clone, while every other value,
            // ParentMount included, is assigned from the source.
            return new CoolingSystem<T>
                   {
                       Angle = this.Angle, 
                       CoolDown = this.CoolDown, 
                       CoolingCapacity = this.CoolingCapacity, 
                       Enabled = this.Enabled, 
                       Mass = this.Mass, 
                       Name = this.Name, 
                       ParallaxLayer = this.ParallaxLayer, 
                       ParentMount = this.ParentMount, 
                       Position = this.Position, 
                       Price = this.Price, 
                       PowerRequired = this.PowerRequired, 
                       Sound = this.Sound.Clone() as Asset<Sound>, 
                       Sprites = this.Sprites.Clone() as Asset<Sprite>, 
                       Visible = this.Visible,
                       Description = Description
                   };
        }
    }
}
