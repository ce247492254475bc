/*
 * Event data carrying the Goods involved in a purchase.
 */
using System;
using PewEngine.Universe.Economy;

namespace PewEngine.EventHandlers
{
    public class BuyEventArgs : EventArgs
    {
        public Goods Goods { get; set; }

        public BuyEventArgs(Goods goods)
        {
            this.Goods = goods;
        }
    }
}
