/*
 * Keeps the star, planets and moons of one system and drives them. ReloadInitialize takes the star
 * of the given system, gives the star and every planet and moon a fresh clone of the caller's
 * sprite assets, and adopts the star's satellite list as Planets. Update and Draw then visit the
 * star, each planet and that planet's moons in the same order, and Draw does so inside a single
 * SpriteBatch pass. ReloadInitialize must run before Update or Draw, because Star stays null until
 * then.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework.Graphics;
using PewEngine.Ships;
using PewEngine.Universe;
using Ralvero.Common;
using Ralvero.Common.Asset;
using Ralvero.Common.Camera;

namespace PewEngine
{
    /// <summary>
    /// The plainest space scene: the star of a system with its planets and their moons, each body
    /// drawn with its own copy of the sprite the caller gives.
    /// </summary>
    public class SpaceScene : ISpaceScene
    {
        private readonly Asset<AnimationSet> starSprite;

        private readonly Asset<AnimationSet> planetSprite;

        public SpaceScene(Asset<AnimationSet> starSprite, Asset<AnimationSet> planetSprite)
        {
            this.starSprite = starSprite;
            this.planetSprite = planetSprite;
            this.PlanetLayer = new ParallaxLayer();
            this.Planets = new List<Planet>();
            this.Enabled = true;
            this.Visible = true;
        }

        public ParallaxLayer PlanetLayer { get; set; }

        public List<Planet> Planets { get; private set; }

        public Star Star { get; private set; }

        public bool Enabled { get; set; }

        public bool Visible { get; set; }

        public void ReloadInitialize(SystemLocation system)
        {
            this.Star = system.System.Star;
            this.Star.Sprites = this.starSprite.Clone() as Asset<AnimationSet>;
            // Planets becomes the star's own list object, not a copy, so anything added to the
            // star's satellites shows up here too.
            this.Planets = this.Star.Satellites;

            foreach (var planet in this.Planets)
            {
                // A clone that is not an Asset<AnimationSet> would leave the body's Sprites null
                // because of the as cast.
                planet.Sprites = this.planetSprite.Clone() as Asset<AnimationSet>;
                planet.Satellites.ForEach(moon => moon.Sprites = this.planetSprite.Clone() as Asset<AnimationSet>);
            }
        }

        /// <summary>
        /// Planets move first, so their moons orbit where the planets are now.
        /// </summary>
        public void Update(UpdateContext context)
        {
            this.Star.Update(context);

            foreach (var planet in this.Planets)
            {
                planet.Update(context);
                planet.Satellites.ForEach(moon => moon.Update(context));
            }
        }

        public void Draw(DrawContext context)
        {
            // One Begin/End pair covers all bodies. The view matrix comes from the camera, scaled
            // by the planet layer's parallax factor.
            context.SpriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend, null, null, null, null, context.Camera.GetViewMatrix(this.PlanetLayer.Parallax));
            this.Star.Draw(context);

            foreach (var planet in this.Planets)
            {
                planet.Draw(context);
                planet.Satellites.ForEach(moon => moon.Draw(context));
            }

            context.SpriteBatch.End();
        }
    }
}
