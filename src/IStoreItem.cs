/*
 * Declares a store item's price, description, sprite, stats text and tech level; items are also
 * deep-cloneable.
 */
using System.Text;
using Ralvero.Common;
using Ralvero.Common.Asset;
using Microsoft.Xna.Framework;

namespace PewEngine
{
	public interface IStoreItem : ICommonObject, IDeepCloneable
	{
		int Price { get; set; }
		string Description { get; set; }
		ISprite Sprite { get; }
		StringBuilder StatsAndDescription { get; }
		int TechLevel { get; set; }
	}
}
