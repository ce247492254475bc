/*
 * Implements a powered countermeasure that clears guided missiles near its ship in one burst, once
 * its cooldown has run out and a generator can supply its power. Activate draws the power, starts
 * the cooldown and destroys the missiles it finds in the level's projectile pool. Update runs the
 * countdown down by each frame's elapsed milliseconds, so Activate works again only after enough
 * updates. StatsAndDescription builds the display text, and Clone copies the settings together
 * with the remaining cooldown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Ralvero.Common;
using Ralvero.Common.Asset;
using Microsoft.Xna.Framework;
using PewEngine.Projectiles;

namespace PewEngine.Modules.Equipment
{
    /// <summary>
    /// Countermeasure that, when activated, destroys every enabled guided missile within Range of
    /// its ship, then waits CoolDown milliseconds before it can fire again.
    /// </summary>
    public class ElectronicCounterMeasure : PoweredEquipment
    {
        /// <summary>
        /// Milliseconds left before Activate may fire again; zero or below means ready. It is set
        /// to CoolDown on a successful activation and reduced in Update, so it may end slightly
        /// negative.
        /// </summary>
        private int cooldownCounter;
        public int Range { get; set; }

        public override StringBuilder StatsAndDescription
        {
            get
            {
                StringBuilder sb = new StringBuilder();
                sb.Append(Name + Environment.NewLine);
                sb.Append("Price: " + Price + Environment.NewLine);
                sb.Append("Range: " + Range + Environment.NewLine);
                // The "#,.0" format divides by 1000 because of the comma before the decimal point,
                // so a CoolDown of 2500 ms reads "2.5s".
                sb.Append("Cooldown: " + CoolDown.ToString("#,.0") + "s" + Environment.NewLine);
                sb.Append("Mass: " + MassTotal + Environment.NewLine + Environment.NewLine);
                sb.Append(Description + Environment.NewLine);
                return sb;
            }
        }

        public void Activate()
        {
            // An activation during cooldown is ignored and spends no power.
            if (cooldownCounter <= 0)
            {
                // If no generator is returned, nothing happens and the cooldown is not started, so
                // a later call may try again.
                Generator tmpPowerSource = GetAvailableGenerator();

                if (tmpPowerSource != null)
                {
                    cooldownCounter = CoolDown;

                    // The cooldown starts and the power is drawn before any missile is checked, so
                    // an activation costs the same even when no missile is in range.
                    tmpPowerSource.PowerAvailable -= PowerRequired;

                    // Squared distances are compared so no square root is needed. With Range 100,
                    // a missile 60 and 80 units away on each axis is at squared distance 10000,
                    // which is not below 10000, so only missiles strictly inside the radius are
                    // hit.
                    List<GuidedMissile> inRange = Galaxy.Level.ProjectilePool.GetEnabledActors<GuidedMissile>().FindAll((m) => m.Enabled && (Range
                                                                                                                                            *
                                                                                                                                            Range >
                                                                                                                                            Vector2.DistanceSquared(
                                                                                                                                                m.Position,
                                                                                                                                                ParentMount.ParentShip.Position)));

                    // Matches are gathered into a list first and destroyed afterwards.
                    inRange.ForEach(missile => missile.Destroy());
                }
            }
        }

        public override void Update(UpdateContext context)
        {
            base.Update(context);

            if (cooldownCounter > 0)
            {
                // The cast truncates fractions, so a 16.7 ms frame subtracts 16; a 3000 ms
                // cooldown then takes about 188 frames.
                cooldownCounter -= (int)context.GameTime.ElapsedGameTime.TotalMilliseconds;
            }
        }

        /// <summary>
        /// The clone shares ParentMount with the original and inherits its remaining cooldown, so a
        /// copy made mid-cooldown cannot fire at once.
        /// </summary>
        public override object Clone()
        {
            return new ElectronicCounterMeasure()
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
                       Range = Range,
                       PowerRequired = PowerRequired,
                       Description = Description
                   };
        }
    }
}
