/*
 * Models a ship engine module: its thrust, jump charge time, thrust sprite and heat signature.
 * Update keeps the thrust sprite aligned with the ship the engine is mounted on and ticks the heat
 * signature every frame. Draw shows that sprite only while the engine is visible. Initialize hides
 * the engine, so Visible must be set somewhere else for the flame to appear. Clone makes separate
 * copies of the sprites and the heat signature but assigns the same ParentMount.
 */
namespace PewEngine.Modules.Engines
{
    using System;
    using System.Text;

    using Ralvero.Common;
    using Ralvero.Common.Asset;

    using Microsoft.Xna.Framework;

    /// <summary>
    /// Base class that all engines inherit from
    /// </summary>
    public class Engine : Module, IDeepCloneable, ITemperatureModule, IContextUpdatable
    {

        public float ThrusterPower { get; set; }

        public int JumpChargeTime { get; set; }

        public Asset<Sprite> ThrustSprite { get; set; }

        public HeatSignature Heat { get; set; }

        public override StringBuilder StatsAndDescription
        {
            get
            {
                var sb = new StringBuilder();
                sb.Append(this.Name + Environment.NewLine);
                sb.Append("Price: " + this.Price + Environment.NewLine);
                // Thrust is shown with group separators and no decimals, so 12345.6 prints as
                // 12,346 under the current culture.
                sb.Append("Max thust: " + this.ThrusterPower.ToString("#,##0") + Environment.NewLine);
                // Integer division turns milliseconds into whole seconds, so a JumpChargeTime of
                // 2500 prints as 2s.
                sb.Append("Jump charge time: " + (this.JumpChargeTime / 1000) + "s" + Environment.NewLine);
                sb.Append("Mass: " + this.MassTotal + Environment.NewLine + Environment.NewLine);
                sb.Append(this.Description + Environment.NewLine);
                return sb;
            }
        }

        public override void Initialize(MountPoint parent)
        {
            base.Initialize(parent);

            // Engines start hidden once mounted, so the thrust sprite stays off until Visible is
            // set.
            this.Visible = false;
        }

        public override void Draw(DrawContext context)
        {
            // This also guards engines that were configured without a thrust sprite.
            if (this.Visible && this.ThrustSprite != null)
            {
                this.ThrustSprite.AssetContainer.Draw(context);
            }
        }

        public override void Update(UpdateContext context)
        {
            base.Update(context);

            // An unmounted engine keeps its last sprite placement, and one without a thrust sprite
            // has none to place; both still update their heat.
            if (this.ParentMount != null && this.ParentMount.ParentShip != null && this.ThrustSprite != null)
            {
                this.ThrustSprite.AssetContainer.Rotation = this.ParentMount.ParentShip.Angle;
                this.ThrustSprite.AssetContainer.Position = this.ParentMount.ParentShip.Position;
                // Keeps the texture's X origin and sets its Y origin to minus half the ship's
                // bounding-box height, so the flame sits offset along the ship's axis. For
                // example, a 64-pixel-tall ship gives an origin Y of -32.
                this.ThrustSprite.AssetContainer.TextureOrigin = new Vector2(
                    this.ThrustSprite.AssetContainer.TextureOrigin.X,
                    -(this.ParentMount.ParentShip.BoundingBox.Height / 2));
            }

            // Heat updates whether or not the engine is mounted or has a sprite; a null Heat would
            // throw here.
            this.Heat.Update(context);
        }

        public override object Clone()
        {
            // Sprites, ThrustSprite and Heat are cloned, so the copy animates and heats on its
            // own. A null ThrustSprite stays null through the ?. operator.
            return new Engine
                       {
                           Name = this.Name,
                           Mass = this.Mass,
                           ParentMount = this.ParentMount,
                           Price = this.Price,
                           Sprites = this.Sprites.Clone() as Asset<Sprite>,
                           ThrusterPower = this.ThrusterPower,
                           JumpChargeTime = this.JumpChargeTime,
                           Angle = this.Angle,
                           Enabled = this.Enabled,
                           ParallaxLayer = this.ParallaxLayer,
                           Position = this.Position,
                           Visible = this.Visible,
                           ThrustSprite = this.ThrustSprite?.Clone() as Asset<Sprite>,
                           Heat = this.Heat.Clone() as HeatSignature,
                           Description = this.Description
                       };
        }
    }
}
