/*
 * Defines a pooled moving actor that carries Goods. Activate places it at a random point inside a
 * ship's bounding box, nudges its velocity, turns on deceleration and enables it. Reset clears
 * Goods so a reused container carries no old cargo.
 */
using Microsoft.Xna.Framework;
using Ralvero.Common;
using Ralvero.Common.Asset;
using Microsoft.Xna.Framework.Graphics;
using PewEngine.Ships;
using Microsoft.Xna.Framework.Content;

namespace PewEngine.Universe.Economy
{
    public class CargoContainer : ReusableAnimatedMovingActor
    {
        /// <summary>
        /// Excluded from content serialization, so Goods is set only in code, by Activate or Clone.
        /// </summary>
        [ContentSerializerIgnore]
        public Goods Goods { get; set; }

        public override void Reset()
        {
            base.Reset();
            this.Goods = null;
        }

        public override object Clone()
        {
            // The clone shares the same Goods reference and gets its own copy of the animation
            // asset.
            return new CargoContainer()
            {
                Name = Name,
                Enabled = Enabled,
                Visible = Visible,
                Position = Position,
                Sprites = this.Sprites.Clone() as Asset<AnimationSet>,
                Angle = Angle,
                ParallaxLayer = ParallaxLayer,
                Goods = this.Goods,
                Acceleration = Acceleration,
                ClampToScreen = ClampToScreen,
                Decelerate = Decelerate,
                Deceleration = Deceleration,
                Mass = Mass,
                MaxSpeed = MaxSpeed,
                RotationSpeed = RotationSpeed,
                ThrusterPower = ThrusterPower,
                Velocity = Velocity
            };
        }

        /// <summary>
        /// Subtracts a random amount in [0, 1) from each velocity axis, so the drift is toward
        /// negative X and Y. Random.Next excludes its upper bound: for a ship at (100, 200) with a
        /// 40 by 30 box, X is 100 to 139 and Y is 200 to 229.
        /// </summary>
        internal void Activate(Goods goods, Ship ship)
        {
            Velocity -= new Vector2((float)SessionContext.RandomObject.NextDouble(), (float)SessionContext.RandomObject.NextDouble());
            Position = new Vector2(SessionContext.RandomObject.Next((int)ship.Position.X, (int)ship.Position.X + ship.BoundingBox.Width), SessionContext.RandomObject.Next((int)ship.Position.Y, (int)ship.Position.Y + ship.BoundingBox.Height));
            this.Decelerate = true;
            this.Goods = goods;
            this.Enabled = true;
            this.Visible = true;
        }
    }
}
