/*
 * Implements a powered jammer that switches itself on for a limited time when activated and then
 * off again. Activate checks the cooldown, takes power from a generator, sets Enabled and starts
 * both the lifetime timer and the cooldown timer. Update counts both timers down by the elapsed
 * milliseconds and clears Enabled once the lifetime has run out.
 */
using System;
using System.Linq;
using System.Text;
using Ralvero.Common;
using Ralvero.Common.Asset;

namespace PewEngine.Modules.Equipment
{
    public class Jammer : PoweredEquipment
    {
        /// <summary>
        /// Milliseconds the jammer stays enabled after an activation; Update disables it once this
        /// reaches zero or below.
        /// </summary>
        private int lifetimeCounter;
        /// <summary>
        /// Milliseconds until the next activation is allowed, counted separately from the lifetime.
        /// With Lifetime 5000 and CoolDown 20000, the jammer runs for 5 s and can restart 20 s
        /// after the last start.
        /// </summary>
        private int cooldownCounter;
        public int Range { get; set; }
        public int Lifetime { get; set; }

        public override StringBuilder StatsAndDescription
        {
            get
            {
                StringBuilder sb = new StringBuilder();
                sb.Append(Name + Environment.NewLine);
                sb.Append("Price: " + Price + Environment.NewLine);
                sb.Append("Range: " + Range + Environment.NewLine);
                sb.Append("Cooldown: " + CoolDown.ToString("#,.0") + "s" + Environment.NewLine);
                sb.Append("Mass: " + MassTotal + Environment.NewLine + Environment.NewLine);
                sb.Append(Description + Environment.NewLine);
                return sb;
            }
        }

        public void Activate()
        {
            // A call during cooldown, or with no generator available, changes nothing.
            if (cooldownCounter <= 0)
            {
                Generator tmpPowerSource = GetAvailableGenerator();

                if (tmpPowerSource != null)
                {
                    cooldownCounter = CoolDown;
                    tmpPowerSource.PowerAvailable -= PowerRequired;
                    // Enabled is the on switch; only Update clears it, once lifetimeCounter has
                    // run out.
                    Enabled = true;
                    lifetimeCounter = Lifetime;
                }
            }
        }

        public override void Update(UpdateContext context)
        {
            base.Update(context);

            // The counter is decremented in one frame and Enabled is cleared in the next, so the
            // jammer stays on for one more Update after the counter reaches zero.
            if (lifetimeCounter > 0)
            {
                lifetimeCounter -= (int)context.GameTime.ElapsedGameTime.TotalMilliseconds;
            }
            else
            {
                // This branch runs every idle frame, so setting Enabled to true from outside
                // without also setting lifetimeCounter is undone on the next Update.
                Enabled = false;
            }

            if (cooldownCounter > 0)
            {
                cooldownCounter -= (int)context.GameTime.ElapsedGameTime.TotalMilliseconds;
            }
        }

        /// <summary>
        /// Both counters are copied, so a clone taken while jamming stays on for the remaining
        /// lifetime.
        /// </summary>
        public override object Clone()
        {
            return new Jammer()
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
                       Sound = Sound.Clone() as Asset<Sound>,
                       Sprites = Sprites.Clone() as Asset<Sprite>,
                       Visible = Visible,
                       cooldownCounter = cooldownCounter,
                       lifetimeCounter = lifetimeCounter,
                       Range = Range,
                       Lifetime = Lifetime,
                       PowerRequired = PowerRequired,
                       Description = Description
                   };
        }
    }
}
