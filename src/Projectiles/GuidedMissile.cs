/*
 * A base for missiles that steer after launch. Each update runs the projectile update, then arms
 * the missile once lifetimeDuration passes ArmingDelay. If the missile is armed and has a target,
 * it turns toward that target and sets thrust along its heading. Subclasses choose the target in
 * their own Update, before or after calling this one, and that order decides which frame's target
 * the steering uses.
 */
using System;
using Ralvero.Common.Asset;
using Microsoft.Xna.Framework.Content;

namespace PewEngine.Projectiles
{
    public abstract class GuidedMissile : AmmoProjectile
    {
        protected internal bool isArmed;
        protected internal PewEngine.Ships.Ship target;

        public int ArmingDelay { get; set; }
        public bool FriendOrFoe { get; set; }

        [ContentSerializerIgnore]
        public override System.Text.StringBuilder StatsAndDescription
        {
            get
            {
                System.Text.StringBuilder sb = new System.Text.StringBuilder();
                sb.Append(Name + Environment.NewLine);
                sb.Append("Price: " + Price + Environment.NewLine);
                sb.Append("Damage: " + Damage + Environment.NewLine);
                sb.Append("Mass: " + MassTotal + Environment.NewLine);
                sb.Append("Lifetime: " + (Lifetime / 1000) + "s" + Environment.NewLine);
                sb.Append("Thrust power: " + ThrusterPower.ToString("#,###") + Environment.NewLine);
                sb.Append("Max velocity: " + MaxSpeed + Environment.NewLine + Environment.NewLine);
                sb.Append(Description + Environment.NewLine);
                return sb;
            }
        }

        public GuidedMissile()
        {
            this.isArmed = false;
        }

        public override void Update(Ralvero.Common.UpdateContext context)
        {
            base.Update(context);

            AttemptToArm(context);
            RotateTowardsTarget();
        }

        private void AttemptToArm(Ralvero.Common.UpdateContext context)
        {
            // The comparison is strict, so with ArmingDelay 500 a lifetimeDuration of exactly 500
            // stays unarmed. Once set, isArmed stays true until Reset, and while FriendOrFoe is
            // false, ParentWeapon is cleared again on every later update.
            if (this.lifetimeDuration > this.ArmingDelay)
            {
                this.isArmed = true;

                // We only want it destruct the ship that launched it if it's not threatened by it's own companion missile.
                if(!this.FriendOrFoe)
                    this.ParentWeapon = null;
            }
        }

        private void RotateTowardsTarget()
        {
            if (target != null && isArmed)
            {
                RotateTowardsPosition(target.Position);

                var rotateByAngle = Microsoft.Xna.Framework.Matrix.CreateRotationZ(Angle);
                var initialVector = new Microsoft.Xna.Framework.Vector2(0, -1);
                // Thrust points along the heading: (0, -1) at Angle 0, rotated by Angle and scaled
                // by ThrusterPower over Mass, not MassTotal. Power 2000 and mass 10 give a length
                // of 200. With no target, or before arming, Acceleration keeps its previous value.
                Acceleration = Microsoft.Xna.Framework.Vector2.Transform(initialVector, rotateByAngle) * (ThrusterPower / Mass);
            }
        }

        public override void Reset()
        {
            base.Reset();
            // Disarming on reset means a reused missile has to wait out its arming delay again,
            // and it keeps no target from its last flight.
            isArmed = false;
            target = null;
        }
    }
}
