/*
 * Models an energy shield that absorbs damage before it reaches the ship and regenerates by
 * drawing power from a generator. TakeDamage lowers HealthAvailable, plays the deflection
 * animation and sound turned toward the hit, and flags the hit. The next Update turns that flag
 * into a cooldown, and no recharge happens while it runs. Once the cooldown has expired, each
 * enabled Update spends generator power in proportion to elapsed time and restores health up to
 * HealthMax. Initialize must run before use, because it is what fills the shield.
 */
namespace PewEngine.Modules.Equipment
{
    using System;
    using System.Text;

    using Ralvero.Common;
    using Ralvero.Common.Asset;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Content;

    public class Shield : PoweredEquipment, IDeepCloneable, IContextDrawable, IContextUpdatable
    {
        /// <summary>
        /// Current shield power.
        ///</summary>
        [ContentSerializerIgnore]
        public float HealthAvailable { get; private set; }

        /// <summary>
        /// Shield health
        /// </summary>
        [ContentSerializer]
        public float HealthMax { get; private set; }

        /// <summary>
        /// Recharge rate for this shield, measured in health regenerated per second
        /// </summary>
        [ContentSerializer]
        public float HealthRechargeRate { get; private set; }

        /// <summary>
        /// Update, TakeDamage, Draw and Clone all dereference this animation, so every shield needs
        /// one.
        /// </summary>
        public Asset<AnimationSet> ShieldAnimation { get; set; }

        /// <summary>
        /// Was this shield just hit?
        /// </summary>
        private bool wasHit;

        /// <summary>
        /// Milliseconds left before recharge may resume. It is loaded from CoolDown on the Update
        /// after a hit and then counted down by frame time.
        /// </summary>
        private int cooldownCounter;

        public override StringBuilder StatsAndDescription
        {
            get
            {
                var sb = new StringBuilder();
                sb.Append(this.Name + Environment.NewLine);
                sb.Append("Price: " + this.Price + Environment.NewLine);
                sb.Append("Strength: " + this.HealthMax + Environment.NewLine);
                sb.Append("Recharge rate: " + this.HealthRechargeRate + "/s" + Environment.NewLine);
                sb.Append("Power required: " + this.PowerRequired + "/s" + Environment.NewLine);
                // A comma just before the decimal point scales the value by 1000, so a CoolDown of
                // 1500 ms prints as 1.5s.
                sb.Append("Impact cooldown: " + this.CoolDown.ToString("#,.0") + "s" + Environment.NewLine);
                sb.Append("Mass: " + this.MassTotal + Environment.NewLine + Environment.NewLine);
                sb.Append(this.Description + Environment.NewLine);
                return sb;
            }
        }

        public Shield()
        {
            // HealthMax has not been assigned yet when the constructor runs, so this sets zero;
            // Initialize fills the shield later.
            this.HealthAvailable = this.HealthMax;
        }

        public override void Initialize(MountPoint parent)
        {
            base.Initialize(parent);
            this.HealthAvailable = this.HealthMax;
        }

        /// <summary>
        /// Recharge this shield via available power from a generator
        /// </summary>
        /// <param name="context"></param>
        public override void Update(UpdateContext context)
        {
            // A disabled shield neither recharges nor counts down its cooldown, and its animation
            // is not repositioned; TakeDamage switches it back on.
            if (this.Enabled)
            {
                base.Update(context);

                // This assumes that an enabled shield has a mount with a parent ship.
                this.ShieldAnimation.AssetContainer.Position = this.ParentMount.ParentShip.Position;
                // Rotation follows the shield's Angle, which TakeDamage points at the last hit,
                // not the ship's heading.
                this.ShieldAnimation.AssetContainer.Rotation = this.Angle;

                // The hit becomes a full cooldown here rather than in TakeDamage, so any hits
                // since the last Update restart the wait from CoolDown.
                if (this.wasHit)
                {
                    this.cooldownCounter = this.CoolDown;
                    this.wasHit = false;
                }

                // Recharge runs only below max health with the cooldown expired; with a full
                // shield, the else branch still drains the cooldown.
                if (this.HealthAvailable < this.HealthMax && this.cooldownCounter <= 0)
                {
                    // Without an available generator, no power is drawn and health stays where it
                    // is.
                    Generator generator = this.GetAvailableGenerator(context);
                    if (generator != null)
                    {
                        // Power and health both scale with frame time. With PowerRequired 20 and a
                        // 0.05 s frame the generator loses 1, and a HealthRechargeRate of 40 adds
                        // 2 health, clamped to HealthMax below.
                        generator.PowerAvailable -= this.PowerRequired * (float)context.GameTime.ElapsedGameTime.TotalSeconds;

                        this.HealthAvailable += this.HealthRechargeRate * (float)context.GameTime.ElapsedGameTime.TotalSeconds;
                        if (this.HealthAvailable > this.HealthMax)
                        {
                            this.HealthAvailable = this.HealthMax;
                        }
                    }
                }
                else if (this.cooldownCounter > 0)
                {
                    // Frame milliseconds are truncated to int, so a CoolDown of 1000 at 16.7 ms
                    // frames takes 63 Updates of 16 ms each to reach zero or below.
                    this.cooldownCounter -= (int)context.GameTime.ElapsedGameTime.TotalMilliseconds;
                }
            }
        }

        /// <summary>
        /// Reduce shield strength; return excess damage not absrobed.
        /// </summary>
        /// <param name="damageTaken"></param>
        /// <returns></returns>
        public float TakeDamage(float damageTaken, Vector2 hitPosition)
        {
            // Any hit turns the shield on and makes it visible, even if it was disabled, and flags
            // the cooldown for the next Update.
            this.Enabled = true;
            this.Visible = true;
            this.wasHit = true;

            float excessDamage = 0;

            // Damage equal to the remaining health is fully absorbed, which leaves 0 health and no
            // excess.
            if (damageTaken <= this.HealthAvailable)
            {
                this.HealthAvailable -= damageTaken;
                this.ShieldAnimation.AssetContainer.QueueAnimation("ShieldDeflection", true);
                this.ShieldAnimation.AssetContainer.Position = this.ParentMount.ParentShip.Position;

                // The animation is always queued, but the sound plays only for ships on screen.
                if (this.ParentMount.ParentShip.OnScreen)
                {
                    this.Sound.AssetContainer.Play();
                }

                var distanceToHit = hitPosition - this.ParentMount.ParentShip.Position;

                // With Y growing downward, Atan2(dx, -dy) measures clockwise from straight up: a
                // hit directly above the ship gives 0, and one directly to its right gives π/2.
                this.Angle = (float)Math.Atan2(distanceToHit.X, -distanceToHit.Y);
            }
            else
            {
                // Excess damage breaks the shield: 30 health against 50 damage returns 20 and
                // leaves 0 health, with no animation, sound or new angle.
                excessDamage = damageTaken - this.HealthAvailable;
                this.HealthAvailable = 0;
            }

            return excessDamage;
        }

        /// <summary>
        /// Draw this shield
        /// </summary>
        public override void Draw(DrawContext context)
        {
            // Drawn without checking Visible or Enabled.
            this.ShieldAnimation.AssetContainer.Draw(context);
        }

        public override object Clone()
        {
            // The private wasHit and cooldownCounter are copied too, so a clone taken mid-cooldown
            // resumes where the original is. The animation and sprites are cloned, while Sound is
            // assigned as is.
            return new Shield
                       {
                           Angle = this.Angle,
                           Enabled = this.Enabled,
                           HealthAvailable = this.HealthAvailable,
                           HealthMax = this.HealthMax,
                           HealthRechargeRate = this.HealthRechargeRate,
                           Mass = this.Mass,
                           Name = this.Name,
                           ParentMount = this.ParentMount,
                           Position = this.Position,
                           PowerRequired = this.PowerRequired,
                           Price = this.Price,
                           Sound = this.Sound,
                           Sprites = this.Sprites.Clone() as Asset<Sprite>,
                           ShieldAnimation = this.ShieldAnimation.Clone() as Asset<AnimationSet>,
                           Visible = this.Visible,
                           CoolDown = this.CoolDown,
                           cooldownCounter = this.cooldownCounter,
                           wasHit = this.wasHit,
                           Description = this.Description
                       };
        }
    }
}
