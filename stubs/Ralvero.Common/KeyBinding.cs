// Replaces the maker's common library (Ralvero.Common), which no registry serves: a small working
// stand-in written from PewEngine's calls.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Input;

namespace Ralvero.Common
{
    /// <summary>
    /// Runs its action on every update in which its key is down.
    /// </summary>
    public class KeyBinding
    {
        public Keys Key { get; set; }

        public Action Action { get; set; }

        public KeyBinding(Keys key, Action action)
        {
            this.Key = key;
            this.Action = action;
        }

        public void HandleInput(UpdateContext context)
        {
            if (context.KeyboardState.IsKeyDown(this.Key))
            {
                this.Action();
            }
        }
    }

    /// <summary>
    /// Something that takes its own key bindings.
    /// </summary>
    public interface IKeyBindable
    {
        List<KeyBinding> KeyBindings { get; }
    }
}
