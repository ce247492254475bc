/*
 * Holds the software installed on one ship and passes each frame's update and draw on to every
 * piece of it in install order. Drawing happens only when the ship's controller is a
 * HumanController. Installing and uninstalling keep each software's ParentComputer link in step
 * with the list, and the typed query lets other code, such as missiles, find one kind of installed
 * software.
 */
using System;
using System.Collections.Generic;
using Ralvero.Common;
using Ralvero.Common.Asset;
using Microsoft.Xna.Framework;
using PewEngine.Ships;

namespace PewEngine.Computers
{
    public class Computer : CommonObject, IContextUpdatable, IDeepCloneable, IContextDrawable
    {
        List<Software> software;

        internal Ship ParentShip { get; set; }

        public bool Enabled { get; private set; }
        public bool Visible { get; set; }

        public Computer(Ship parent)
        {
            this.ParentShip = parent;
            this.software = new List<Software>();
        }

        /// <summary>
        /// There is no duplicate check, so installing the same instance twice lists it twice and it
        /// updates and draws twice per frame.
        /// </summary>
        public void InstallSoftware(Software softwareToInstall)
        {
            softwareToInstall.ParentComputer = this;
            this.software.Add(softwareToInstall);
        }

        public void UninstallSoftware(Software softwareToUninstall)
        {
            softwareToUninstall.ParentComputer = null;
            this.software.Remove(softwareToUninstall);
        }

        /// <summary>
        /// Returns the backing list itself, not a copy.
        /// </summary>
        public List<Software> GetInstalledSoftware()
        {
            return this.software;
        }

        /// <summary>
        /// Builds a new list on each call, in install order, holding only entries that are T or
        /// derive from it; when nothing matches the list is empty.
        /// </summary>
        public List<T> GetInstalledSoftwareOfType<T>() where T : Software
        {
            List<T> software = new List<T>();

            this.software.FindAll(s => s is T).ForEach(s => software.Add(s as T));

            return software;
        }

        public void Update(UpdateContext context)
        {
            software.ForEach(software => software.Update(context));
        }

        public void Draw(DrawContext context)
        {
            // Only show software gizmos for the human player.
            if (this.ParentShip.Controller is HumanController)
                software.ForEach(software => software.Draw(context));
        }

        /// <summary>The computer is not cloned; clone each installed software instead.</summary>
        /// <returns>Nothing, throws exception</returns>
        public virtual object Clone()
        {
            throw new NotImplementedException("Do not clone the computer. The computer is created when a Ship is instansiated. Instead clone each installed software on the computer and install that on the new computer in the Ship class.");
        }
    }
}
