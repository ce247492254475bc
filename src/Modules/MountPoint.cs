/*
 * Represents a slot on a ship that holds at most one module and passes the ship's update and draw
 * calls on to it. InstallModule fills the slot and hands the mount to the module, and
 * UninstallModule detaches the module and empties the slot. Enabled follows whether a module is
 * present. Clone copies the slot together with a cloned module that points back at the new mount.
 */
using System;
using Ralvero.Common;
using Ralvero.Common.Asset;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using PewEngine.Ships;

namespace PewEngine.Modules
{
    public class MountPoint : CommonObject, IContextUpdatable, IContextDrawable, IDeepCloneable
    {
        /// <summary>
        /// Null when the slot is empty; IsOccupied and the Update and Draw forwarding all depend on
        /// this.
        /// </summary>
        private Module installedModule;

        [ContentSerializerIgnore]
        public Module Module { get { return installedModule; } }

        /// <summary>
        /// The ship the mountpoint is connected
        /// </summary>
        [ContentSerializerIgnore]
        public Ship ParentShip { get; set; }

        /// <summary>
        /// Type and size of modules allowed to be installed in the mount
        /// </summary>
        public Slot AllowableType { get; set; }

        /// <summary>
        /// This offset will hold the position of the mount
        /// </summary>
        public Vector2 MountPointOffset { get; set; }

        [ContentSerializerIgnore]
        public Sprite MountPointOutline { get; set; }

        /// <summary>
        /// False if no module is installed
        /// </summary>
        [ContentSerializerIgnore]
        public bool IsOccupied { get { return installedModule != null; } }

        [ContentSerializerIgnore]
        public bool Enabled { get; private set; }

        [ContentSerializerIgnore]
        public bool Visible { get; private set; }

        public void InstallModule(Module module)
        {
            // Only occupancy is checked here. A second install without uninstalling first throws
            // ArgumentException and keeps the existing module.
            if (IsOccupied)
            {
                throw new ArgumentException("Module already installed!");
            }

            // The module is stored before Initialize is called, so the mount already reports it as
            // installed while the module initializes against it.
            installedModule = module;
            installedModule.Initialize(this);
            Enabled = true;
        }

        /// <summary>
        /// Requires a module to be installed, since installedModule is used without a null check.
        /// The module is disabled, hidden and loses its mount reference before the slot is cleared.
        /// </summary>
        public void UninstallModule()
        {
            installedModule.ParentMount = null;
            installedModule.Enabled = false;
            installedModule.Visible = false;
            installedModule = null;
            Enabled = false;
        }

        /// <summary>
        /// An empty slot does nothing on update or draw.
        /// </summary>
        public void Update(UpdateContext context)
        {
            if (installedModule != null)
            {
                installedModule.Update(context);
            }
        }

        public void Draw(DrawContext context)
        {
            if (installedModule != null)
            {
                installedModule.Draw(context);
            }
        }

        public virtual object Clone()
        {
            MountPoint newmp = new MountPoint();
            newmp.Name = Name;
            newmp.AllowableType = AllowableType;
            newmp.MountPointOffset = MountPointOffset;
            // ParentShip is copied by reference, so the clone still belongs to the original ship
            // until the caller reassigns it.
            newmp.ParentShip = ParentShip;
            newmp.Enabled = Enabled;
            newmp.Visible = Visible;

            // The outline sprite is optional and is cloned only when present.
            if (MountPointOutline != null)
            {
                newmp.MountPointOutline = MountPointOutline.Clone() as Sprite;
            }

            if (installedModule != null)
            {
                // The cloned module is re-parented to the new mount.
                newmp.installedModule = installedModule.Clone() as Module;
                newmp.installedModule.ParentMount = newmp;
            }

            return newmp;
        }
    }
}
