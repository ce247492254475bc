/*
 * Software that shows a two-line red warning and plays an alarm while a guided missile in scanner
 * range targets its own ship. Update recomputes Visible each frame from the first Scanner on the
 * parent ship's computer. Draw renders the two message lines only while Visible is true.
 */
namespace PewEngine.Computers
{
    using System.Linq;

    using Ralvero.Common;
    using Ralvero.Common.Asset;

    using Microsoft.Xna.Framework.Content;
    using Microsoft.Xna.Framework.Graphics;

    using PewEngine.Projectiles;

    /// <summary>
    /// Gives visual warning that there are hostile missiles incomming.
    /// Detection is based on a scanner object.
    /// </summary>
    public class MissileWarningSystem : Software, IDeepCloneable
    {
        [ContentSerializerIgnore]
        private SpriteFont font;

        /// <summary>
        /// The first get fills the cache from SessionContext.Fonts using FontName, so FontName must
        /// name a loaded font before the first Draw. After that, the cached font is returned even
        /// if FontName changes.
        /// </summary>
        [ContentSerializerIgnore]
        public SpriteFont Font
        {
            get
            {
                if (this.font == null)
                {
                    this.font = SessionContext.Fonts[this.FontName];
                }

                return this.font;
            }
        }

        public string FontName { get; set; }

        public string WarningMessageLine1 { get; set; }

        public string WarningMessageLine2 { get; set; }

        public Asset<Sound> AlarmSound { get; set; }

        public MissileWarningSystem()
        {
            this.Enabled = true;
            this.Visible = false;
        }

        public override void Update(UpdateContext context)
        {
            base.Update(context);

            if (this.Enabled)
            {
                // Reset on every enabled frame so the warning clears once no missile targets the
                // ship. While disabled, Visible keeps its last value.
                this.Visible = false;

                var scanner = this.ParentComputer.ParentShip.Computer.GetInstalledSoftwareOfType<Scanner>().FirstOrDefault();
                if (scanner != null)
                {
                    bool noises = false;

                    // Every missile in range is checked, and any one targeting the parent ship
                    // turns the warning on.
                    foreach (var pair in scanner.missilesInRange)
                    {
                        var missile = pair.Object as GuidedMissile;

                        if (missile.target == this.ParentComputer.ParentShip)
                        {
                            this.Visible = true;
                            noises = true;
                        }
                    }

                    // A sound that is already playing is not restarted. While a threat remains,
                    // the alarm restarts only after it finishes.
                    if (!this.AlarmSound.AssetContainer.IsPlaying)
                    {
                        if (noises)
                        {
                            this.AlarmSound.AssetContainer.Play();
                        }
                    }
                }
            }
        }

        public override void Draw(DrawContext context)
        {
            base.Draw(context);

            if (Visible)
            {
                var titleSize = Font.MeasureString(WarningMessageLine1);
                var titlePos = new Microsoft.Xna.Framework.Vector2(context.GraphicsDevice.Viewport.Width / 2 - titleSize.X / 2, context.GraphicsDevice.Viewport.Height / 3 - titleSize.Y / 2);

                var subtitleSize = Font.MeasureString(WarningMessageLine2);
                var subtitlePos = new Microsoft.Xna.Framework.Vector2(context.GraphicsDevice.Viewport.Width / 2 - subtitleSize.X / 2, context.GraphicsDevice.Viewport.Height / 3 * 2 - subtitleSize.Y / 2);

                context.SpriteBatch.DrawString(
                    this.Font, 
                    this.WarningMessageLine1, 
                    titlePos, 
                    Microsoft.Xna.Framework.Color.Red);
                context.SpriteBatch.DrawString(
                    this.Font,
                    this.WarningMessageLine2,
                    subtitlePos,
                    Microsoft.Xna.Framework.Color.Red);

            }
        }

        public override object Clone()
        {
            // The copy keeps the cached font and is given the source's ParentComputer and
            // AlarmSound.
            return new MissileWarningSystem()
                   {
                       Enabled = this.Enabled, 
                       FontName = this.FontName, 
                       font = this.font, 
                       Name = this.Name, 
                       ParentComputer = this.ParentComputer, 
                       Price = this.Price, 
                       Visible = this.Visible, 
                       WarningMessageLine1 = this.WarningMessageLine1, 
                       WarningMessageLine2 = this.WarningMessageLine2,
                       AlarmSound = this.AlarmSound
                   };
        }
    }
}
