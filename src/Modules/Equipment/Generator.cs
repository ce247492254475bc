namespace PewEngine.Modules.Equipment
{
    using System;
    using System.Text;

    using Ralvero.Common;
    using Ralvero.Common.Asset;

    using Microsoft.Xna.Framework.Content;

    /// <summary>
    /// Class used for modelling generators
    /// </summary>
    public class Generator : Equipment, IDeepCloneable
    {
        ///<summary>
        /// Max generator power storage. Ship batteries are deprecated and gone.
        ///</summary>
        public float PowerMax { get; set; }

        /// <summary>
        /// The power available on this generator.
        /// </summary>
        [ContentSerializerIgnore]
        public float PowerAvailable { get; set; }

        ///<summary>
        /// Power recharge rate measured in watt seconds. Not a percent value. 1 == 1 watt per second.
        ///</summary>
        public float PowerRechargeRate { get; set; }

        public override StringBuilder StatsAndDescription
        {
            get
            {
                var sb = new StringBuilder();
                sb.Append(this.Name + Environment.NewLine);
                sb.Append("Price: " + this.Price + Environment.NewLine);
                sb.Append("Max power: " + this.PowerMax + Environment.NewLine);
                sb.Append("Recharge rate: " + this.PowerRechargeRate + "/s" + Environment.NewLine);
                sb.Append("Mass: " + this.MassTotal + Environment.NewLine + Environment.NewLine);
                sb.Append(this.Description + Environment.NewLine);
                return sb;
            }
        } 

        /// <summary>
        /// PowerMax is still 0 when the constructor runs, so the real fill happens in Initialize.
        /// </summary>
        public Generator()
        {
            this.PowerAvailable = this.PowerMax;
        }

        /// <summary>
        /// Intialize this generator
        /// </summary>
        /// <param name="parent"></param>
        public override void Initialize(MountPoint parent)
        {
            base.Initialize(parent);
            // The generator starts full when it is mounted.
            this.PowerAvailable = this.PowerMax;
        }

        /// <summary>
        /// Update this generator; like recharging it's batteries.
        /// </summary>
        /// <param name="context"></param>
        public override void Update(UpdateContext context)
        {
            base.Update(context);

            // Shields may drain PowerAvailable below zero; recharge then climbs back, clamped at
            // PowerMax.
            if (this.PowerAvailable < this.PowerMax)
            {
                // Power scales with frame time, e.g. 10/s over a 16 ms frame adds 0.16.
                this.PowerAvailable += this.PowerRechargeRate * (float)context.GameTime.ElapsedGameTime.TotalSeconds;
                if (this.PowerAvailable > this.PowerMax)
                {
                    this.PowerAvailable = this.PowerMax;
                }
            }
        }

        /// <summary>
        /// This module has no graphical form.
        /// </summary>
        /// <param name="context"></param>
        public override void Draw(DrawContext context)
        {
            //This module has no graphical form.
        }

        public override object Clone()
        {
            return new Generator
                       {
                           Angle = this.Angle,
                           CoolDown = this.CoolDown,
                           Enabled = this.Enabled,
                           Mass = this.Mass,
                           Name = this.Name,
                           ParentMount = this.ParentMount,
                           Position = this.Position,
                           PowerAvailable = this.PowerAvailable,
                           PowerMax = this.PowerMax,
                           PowerRechargeRate = this.PowerRechargeRate,
                           Price = this.Price,
                           Sound = this.Sound,
                           Sprites = this.Sprites.Clone() as Asset<Sprite>,
                           Visible = this.Visible,
                           Description = this.Description
                       };
        }

    }
}
