/*
 * Abstract base for programs installed on a ship's Computer, which they reach through
 * ParentComputer. Subclasses override Update, Draw and Clone, which here do nothing or return
 * null. Sprite, Enabled, Visible and ParentComputer are excluded from XNA content serialization
 * and must be set at run time.
 */
namespace PewEngine.Computers
{
    using System;
    using System.Text;

    using Ralvero.Common;
    using Ralvero.Common.Asset;

    using Microsoft.Xna.Framework.Content;

    public abstract class Software : CommonObject, IContextUpdatable, IContextDrawable, IStoreItem
    {
        public int Price { get; set; }

        public string Description { get; set; }

        public int TechLevel { get; set; }

        [ContentSerializerIgnore]
        public ISprite Sprite { get; set; }

        [ContentSerializerIgnore]
        public bool Enabled { get; set; }

        [ContentSerializerIgnore]
        public bool Visible { get; set; }

        [ContentSerializerIgnore]
        public StringBuilder StatsAndDescription
        {
            get
            {
                // Builds a new builder on every get: the name, then "Price: " with the price, then
                // the description, each ending in a newline.
                var stuff = new StringBuilder();

                stuff.Append(this.Name + Environment.NewLine);
                stuff.Append("Price: " + this.Price + Environment.NewLine);
                stuff.Append(this.Description + Environment.NewLine);

                return stuff;
            }
        }

        [ContentSerializerIgnore]
        public Computer ParentComputer { get; set; }

        public virtual void Update(UpdateContext context)
        {
        }

        public virtual void Draw(DrawContext context)
        {
        }

        public virtual object Clone()
        {
            // Subclasses that do not override Clone return null instead of a copy.
            return null;
        }
    }
}
