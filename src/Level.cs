/*
 * Holds one playable level: six actor pools, the player's ship, and the scene that supplies the
 * star. Update advances the scene and then every pool before it runs the collision checks, so
 * those checks see this frame's positions. Draw renders the scene and then all pools inside a
 * single sprite batch. The player ship lives in ShipPool like any other ship, so that pool updates
 * it, draws it and tests it for collisions. Scene has no default and must be assigned before the
 * first Update or Draw.
 */
namespace PewEngine
{
    using Ralvero.Common;

    using Microsoft.Xna.Framework.Graphics;

    public class Level : CommonObject, IContextDrawable, IContextUpdatable
    {

        public ActorPool CargoContainerPool { get; set; }

        public ActorPool DebrisPool { get; set; }

        public ActorPool ShipPool { get; set; }

        public ActorPool EffectsPool { get; set; }

        public ActorPool ProjectilePool { get; set; }

        public ActorPool JumpPointPool { get; set; }

        /// <summary>
        /// Backing field for PlayerShip; only SetPlayerShip writes it, which keeps it in step with
        /// ShipPool.
        /// </summary>
        private PewEngine.Ships.Ship playerShip;

        public PewEngine.Ships.Ship PlayerShip
        {
            get { return this.playerShip; }
        }

        public bool Enabled { get; set; }

        public bool Visible { get; set; }

        public ISpaceScene Scene { get; set; }

        /// <summary>
        /// Each pool starts empty; Scene and the player ship stay unset until assigned.
        /// </summary>
        public Level()
        {
            this.CargoContainerPool = new ActorPool();
            this.DebrisPool = new ActorPool();
            this.ShipPool = new ActorPool();
            this.EffectsPool = new ActorPool();
            this.ProjectilePool = new ActorPool();
            this.JumpPointPool = new ActorPool();
        }

        /// <summary>
        /// Swaps the player ship: the previous one, if any, leaves ShipPool and the new one joins
        /// it. Passing null only removes the current ship, and passing the same ship again removes
        /// it and adds it back.
        /// </summary>
        public void SetPlayerShip(PewEngine.Ships.Ship ship)
        {
            if (this.PlayerShip != null)
            {
                this.ShipPool.RemoveActorFromPool<PewEngine.Ships.Ship>(this.playerShip);
            }

            this.playerShip = ship;

            if (this.playerShip != null)
            {
                this.ShipPool.AddActorToPool<PewEngine.Ships.Ship>(this.playerShip);
            }
        }

        public void Update(UpdateContext context)
        {
            this.Scene.Update(context);

            // All pools move before any collision test below, so the tests use positions from this
            // frame.
            this.CargoContainerPool.Update(context);
            this.DebrisPool.Update(context);
            this.ShipPool.Update(context);
            this.EffectsPool.Update(context);
            this.ProjectilePool.Update(context);
            this.JumpPointPool.Update(context);

            // Update collisions between ships and projectiles.
            ActorPool.SearchAndTriggerCollisions<PewEngine.Ships.Ship, PewEngine.Projectiles.Projectile>(
                this.ShipPool,
                this.ProjectilePool,
                CollisionAccuracy.Simple);

            // Update collisions between ships and cargos
            ActorPool.SearchAndTriggerCollisions<PewEngine.Ships.Ship, PewEngine.Universe.Economy.CargoContainer>(
                this.ShipPool,
                this.CargoContainerPool,
                CollisionAccuracy.Simple);

            // Update collisions between projectiles and sun
            ActorPool.SearchAndTriggerCollisions<PewEngine.Projectiles.Projectile, PewEngine.Universe.Star>(this.ProjectilePool, this.Scene.Star, CollisionAccuracy.Complex);
            // Ships and cargo containers are also tested against the scene's star with the complex
            // check, as projectiles are. No ship-to-ship or debris pairs are tested here.
            ActorPool.SearchAndTriggerCollisions<PewEngine.Ships.Ship, PewEngine.Universe.Star>(this.ShipPool, this.Scene.Star, CollisionAccuracy.Complex);
            ActorPool.SearchAndTriggerCollisions<PewEngine.Universe.Economy.CargoContainer, PewEngine.Universe.Star>(this.CargoContainerPool, this.Scene.Star, CollisionAccuracy.Complex);
        }

        public void Draw(DrawContext context)
        {
            this.Scene.Draw(context);

            // One batch is shared by all pools and sorted FrontToBack, so each sprite's layer
            // depth decides what appears on top, not the order of the pool calls below. The view
            // matrix comes from the camera with Vector2.One as its argument.
            context.SpriteBatch.Begin(SpriteSortMode.FrontToBack, BlendState.AlphaBlend, null, null, null, null, context.Camera.GetViewMatrix(Microsoft.Xna.Framework.Vector2.One));
            this.CargoContainerPool.Draw(context);
            this.DebrisPool.Draw(context);
            this.ShipPool.Draw(context);
            this.EffectsPool.Draw(context);
            this.ProjectilePool.Draw(context);
            this.JumpPointPool.Draw(context);
            // End flushes the sorted batch; Begin and End must stay paired around the pool draws.
            context.SpriteBatch.End();
        }
    }
}
