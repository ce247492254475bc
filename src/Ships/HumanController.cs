/*
 * Lets the player steer a ship: each Update clears the ship's acceleration and then hands input to
 * every key binding.
 */
using System.Collections.Generic;

using Ralvero.Common;

using Microsoft.Xna.Framework;

namespace PewEngine.Ships
{
    class HumanController : IShipController, IContextUpdatable
    {

        public List<KeyBinding> KeyBindings { get; set; }

        public Ship Parent { get; set; }

        public bool Enabled { get; set; }

        public float Monies { get; set; }

        public HumanController(Ship playerShip)
        {
            Parent = playerShip;
            Enabled = true;
            Monies = 1000;
        }

        public void Update(UpdateContext context)
        {
            // Acceleration is reset first, so it lasts only while a binding sets it this frame.
            // KeyBindings must be assigned before the first Update.
            Parent.Acceleration = Vector2.Zero;
            this.KeyBindings.ForEach(binding => binding.HandleInput(context));
        }
    }
}
