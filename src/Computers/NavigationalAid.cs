/*
 * Draws a screen overlay for the ship this is installed on. It shows name labels for other
 * on-screen ships that are not HumanController-driven, goods names for on-screen cargo containers,
 * and names for every planet in the current scene. It adds a two-line red warning when the ship is
 * near the scene's star. Fonts are looked up by name in the session font table on first use and
 * cached after that, and Draw needs ParentComputer set because the star check reads its ship's
 * position.
 */
using Microsoft.Xna.Framework.Graphics;
using PewEngine.Ships;
using PewEngine.Modules.Equipment;
using Ralvero.Common;
using System.Linq;
using Microsoft.Xna.Framework.Content;

namespace PewEngine.Computers
{
    public class NavigationalAid : Software, IDeepCloneable
    {
        [ContentSerializerIgnore]
        SpriteFont labelFont;

        [ContentSerializerIgnore]
        SpriteFont warningFont;

        [ContentSerializerIgnore]
        public SpriteFont LabelFont
        {
            // The lookup runs only while the cache is null, so LabelFontName must name an entry in
            // SessionContext.Fonts by the first draw; changing the name later does not change the
            // cached font.
            get
            {
                if (this.labelFont == null)
                    this.labelFont = Ralvero.Common.SessionContext.Fonts[LabelFontName];

                return this.labelFont;
            }
        }

        [ContentSerializerIgnore]
        public SpriteFont WarningFont
        {
            get
            {
                if (this.warningFont == null)
                    this.warningFont = Ralvero.Common.SessionContext.Fonts[WarningFontName];

				return this.warningFont;
            }
        }

        public bool ShowStartportLabelsAtEdges { get; set; }

        public string LabelFontName { get; set; }

        public string WarningFontName { get; set; }

        public int StarWarningDistance { get; set; }

        public string WarningMessageLine1 { get; set; }

        public string WarningMessageLine2 { get; set; }

        public NavigationalAid()
        {
            Enabled = true;
            Visible = true;
        }

        public override void Draw(Ralvero.Common.DrawContext context)
        {
            base.Draw(context);

            // Everything below is skipped when Visible is false, though base.Draw above has
            // already run.
            if (Visible)
            {               
                // Draw nav. aids for the other ships on screen.
                foreach (Ship ship in Galaxy.Level.ShipPool.GetEnabledActors<Ship>().Where(ship => ship.OnScreen))
                {
                    if (!(ship.Controller is HumanController))
                    {
                        // Labels sit half the box width right and a third of its height down from
                        // the projected position; a 60 by 30 box shifts the text by (30, 10).
                        var origin = new Microsoft.Xna.Framework.Vector2(ship.BoundingBox.Width / 2, ship.BoundingBox.Height / 3);

                        var transformedPosition = context.Camera.WorldToScreen(ship.Position, Microsoft.Xna.Framework.Vector2.One);

                        context.SpriteBatch.DrawString(LabelFont, ship.Name, transformedPosition + origin, Microsoft.Xna.Framework.Color.White);
                    }
                }

                foreach (PewEngine.Universe.Economy.CargoContainer cargoContainer in Galaxy.Level.CargoContainerPool.GetEnabledActors<PewEngine.Universe.Economy.CargoContainer>().Where(c=>c.OnScreen))
                {
                    var origin = new Microsoft.Xna.Framework.Vector2(cargoContainer.BoundingBox.Width / 2, cargoContainer.BoundingBox.Height / 3);

                    var transformedPosition = context.Camera.WorldToScreen(cargoContainer.Position, Microsoft.Xna.Framework.Vector2.One);

                    context.SpriteBatch.DrawString(LabelFont, cargoContainer.Goods.Name, transformedPosition + origin, Microsoft.Xna.Framework.Color.White);
                }

                // Draw nav. aids for planets in the current scene.
                foreach (var planet in Galaxy.Level.Scene.Planets)
                {
                    // Planets are not filtered by OnScreen, so each one in the scene gets a label,
                    // offset by a third of its box in both directions.
                    var origin = new Microsoft.Xna.Framework.Vector2(planet.BoundingBox.Width / 3, planet.BoundingBox.Height / 3);

                    var transformedPosition = context.Camera.WorldToScreen(planet.Position, Microsoft.Xna.Framework.Vector2.One);

                    if (ShowStartportLabelsAtEdges)
                    {
                        // Clamping keeps the label's top-left corner inside the viewport, with the
                        // upper bound taken from the measured display name. With an 800 by 600
                        // viewport and a 100 by 20 name, max is (700, 580), so a planet projected
                        // to (-50, 300) is drawn at (0, 300).
                        var min = new Microsoft.Xna.Framework.Vector2(context.GraphicsDevice.Viewport.X, context.GraphicsDevice.Viewport.Y);
                        var max = new Microsoft.Xna.Framework.Vector2(context.GraphicsDevice.Viewport.Width - LabelFont.MeasureString(planet.DisplayName).X, context.GraphicsDevice.Viewport.Height - LabelFont.MeasureString(planet.DisplayName).Y);

                        System.Text.StringBuilder label = new System.Text.StringBuilder(planet.DisplayName);

                        // Only inhabited planets get a second line; 1234567 shows as "Population:
                        // 1,234,567", using the current culture's group separator.
                        if (planet.Population > 0)
                        {
                            label.AppendLine();
                            label.Append(string.Format("Population: {0:N0}", planet.Population));
                        }

                        context.SpriteBatch.DrawString(LabelFont, label.ToString(), Microsoft.Xna.Framework.Vector2.Clamp(transformedPosition + origin, min, max), Microsoft.Xna.Framework.Color.White);
                    }
                    else
                    {
                        context.SpriteBatch.DrawString(LabelFont, planet.DisplayName, transformedPosition + origin, Microsoft.Xna.Framework.Color.White);
                    }
                }

                // Draw warning messages
                {
                    // This is the offset from the star to this computer's ship. Squared lengths
                    // are compared, so a ship exactly at StarWarningDistance gets no warning.
                    Microsoft.Xna.Framework.Vector2 position = ParentComputer.ParentShip.Position - Galaxy.Level.Scene.Star.Position;
					
					bool nearStar = (position.LengthSquared() < this.StarWarningDistance * this.StarWarningDistance);

                    if (nearStar)
					{
						Microsoft.Xna.Framework.Vector2 warningSize1 = WarningFont.MeasureString(WarningMessageLine1);

						Microsoft.Xna.Framework.Vector2 warningSize2 = WarningFont.MeasureString(WarningMessageLine2);

						// Line one is centered horizontally at a third of the viewport height and
						// line two at two thirds. With an 800 by 600 viewport and a 200 by 30
						// line, line one starts at (300, 185) and line two at (300, 385).
						Microsoft.Xna.Framework.Vector2 pos1 = new Microsoft.Xna.Framework.Vector2(context.GraphicsDevice.Viewport.Width / 2 - (warningSize1.X / 2), context.GraphicsDevice.Viewport.Height / 3 - warningSize1.Y / 2);

						Microsoft.Xna.Framework.Vector2 pos2 = new Microsoft.Xna.Framework.Vector2(context.GraphicsDevice.Viewport.Width / 2 - (warningSize2.X / 2), context.GraphicsDevice.Viewport.Height / 3 * 2 - warningSize2.Y / 2);

						context.SpriteBatch.DrawString(WarningFont, WarningMessageLine1, pos1, Microsoft.Xna.Framework.Color.Red);

						context.SpriteBatch.DrawString(WarningFont, WarningMessageLine2, pos2, Microsoft.Xna.Framework.Color.Red);
					}
				}
            }
        }

        /// <summary>Clone a computer aid.</summary>
        /// <returns>A computer aid</returns>
        public override object Clone()
        {
            // Passing the cached fonts along spares the copy the lookup; ParentComputer is copied
            // as well, so the copy points at the same computer until it is installed elsewhere.
            return new NavigationalAid() 
            {                 
                Enabled = this.Enabled, 
                LabelFontName = this.LabelFontName,
                labelFont = this.labelFont,
                Name = this.Name,
                ParentComputer = this.ParentComputer,
                Price = this.Price,
                ShowStartportLabelsAtEdges = this.ShowStartportLabelsAtEdges,
                Visible = this.Visible,
                warningFont = this.warningFont,
                WarningFontName = this.WarningFontName,
                WarningMessageLine1 = this.WarningMessageLine1,
                WarningMessageLine2 = this.WarningMessageLine2,
                StarWarningDistance = this.StarWarningDistance
            };
        }
    }
}
