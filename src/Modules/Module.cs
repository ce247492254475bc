/*
 * Base for ship modules that are sold in the store and attached to mount points. Initialize links
 * the module to its MountPoint and turns it on. Update forwards input to key bindings when a human
 * controls the ship. MassTotal returns Mass here and is virtual.
 */
namespace PewEngine.Modules
{
    using System.Text;

    using Ralvero.Common;
    using Ralvero.Common.Asset;

    using Microsoft.Xna.Framework.Content;

    using PewEngine.Ships;

    /// <summary>
    /// A module that can be attached to mounting points
    /// </summary>
    public abstract class Module : Actor<Sprite>, IStoreItem
    {
        [ContentSerializerIgnore]
        public abstract StringBuilder StatsAndDescription { get; }

        [ContentSerializerIgnore]
        public MountPoint ParentMount { get; set; }

        #region IStoreItem implementation
        public int Price { get; set; }

        public int TechLevel { get; set; }

        public string Description { get; set; }
        #endregion

        public int Mass { get; set; }

        public virtual int MassTotal
        {
            get { return this.Mass; }
        }

        /// <summary>
        /// Must run before Update, which reads ParentMount.ParentShip.
        /// </summary>
        public virtual void Initialize(MountPoint parent)
        {
            this.ParentMount = parent;
            this.Enabled = true;
            this.Visible = true;
        }

        public override void Update(UpdateContext context)
        {
            base.Update(context);

            // Key bindings are handled only for modules implementing IKeyBindable on a ship whose
            // Controller is a HumanController. Ships with any other controller skip these
            // bindings.
            if (this is IKeyBindable && ParentMount.ParentShip.Controller is HumanController)
            {
                (this as IKeyBindable).KeyBindings.ForEach(binding => binding.HandleInput(context));
            }
        }

        public override void Draw(DrawContext context)
        {
            base.Draw(context);
        }
    }
}
