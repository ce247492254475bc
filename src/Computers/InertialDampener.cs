/*
 * Software that brakes its ship in any Update where thrust was not reported since the previous
 * Update. It reads ThrustersFiredLastUpdate, sets the ship's Decelerate flag from it, then clears
 * the flag for the next frame.
 */
using PewEngine.Ships;

namespace PewEngine.Computers
{
    public class InertialDampener : Software
    {
        /// <summary>
        /// This is a bit of a hack, don't set this property directly
        /// </summary>
        internal bool ThrustersFiredLastUpdate { get; set; }

        public InertialDampener()
        {
            this.Enabled = true;
            this.ThrustersFiredLastUpdate = false;
        }

        public override void Update(Ralvero.Common.UpdateContext context)
        {
            base.Update(context);

            // A disabled dampener, or a frame with thrust, sets Decelerate to false, so disabling
            // this software ends its braking at the next Update.
            if (this.Enabled && this.ThrustersFiredLastUpdate == false)
            {
                this.ParentComputer.ParentShip.Decelerate = true;
            }
            else
            {
                this.ParentComputer.ParentShip.Decelerate = false;
            }

            // The flag is cleared after being read, so thrust has to be reported again before
            // every Update to keep braking off.
            this.ThrustersFiredLastUpdate = false;
        }

        public override object Clone()
        {
            // The copy starts with no ParentComputer, and Update reaches the ship through it, so
            // the copy must be attached to a computer before it is updated.
            return new InertialDampener()
                   {
                       Description = this.Description, 
                       Enabled = this.Enabled, 
                       Name = this.Name, 
                       Price = this.Price, 
                       Visible = this.Visible
                   };
        }
    }
}
