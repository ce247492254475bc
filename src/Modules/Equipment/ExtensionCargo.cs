/*
 * Defines a cargo extension module that adds only an integer Capacity to its Equipment base. The
 * module lists Capacity in its stats text and copies it in Clone; nothing here applies it to a
 * ship.
 */
using System;
using System.Text;
using Ralvero.Common;
using Ralvero.Common.Asset;
using PewEngine.Ships;

namespace PewEngine.Modules.Equipment
{
    public class ExtensionCargo : Equipment, IDeepCloneable
    {
        public int Capacity { get; set; }

        /// <summary>
        /// Builds a fresh text on every read: name, price, capacity and total mass, then a blank
        /// line and the description, with each part ending in a newline.
        /// </summary>
        public override StringBuilder StatsAndDescription
        {
            get
            {
                var sb = new StringBuilder();
                sb.Append(Name + Environment.NewLine);
                sb.Append("Price: " + Price + Environment.NewLine);
                sb.Append("Capacity: " + Capacity + Environment.NewLine);
                sb.Append("Mass: " + MassTotal + Environment.NewLine + Environment.NewLine);
                sb.Append(Description + Environment.NewLine);
                return sb;
            }
        }

        /// <summary>
        /// Copies the fields one by one, with a cloned sprite asset and the same ParentMount
        /// reference as the original.
        /// </summary>
        public override object Clone()
        {
            return new ExtensionCargo
            {
                Angle = Angle,
                Capacity = Capacity,
                CoolDown = CoolDown,
                Enabled = Enabled,
                Mass = Mass,
                Name = Name,
                ParallaxLayer = ParallaxLayer,
                ParentMount = ParentMount,
                Position = Position,
                Price = Price,
                Sprites = Sprites.Clone() as Asset<Sprite>,
                Visible = Visible,
                Description = Description
            };
        }
    }
}
