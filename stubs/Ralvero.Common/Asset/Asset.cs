// Replaces the maker's common library (Ralvero.Common), which no registry serves: a small working
// stand-in written from PewEngine's calls.
namespace Ralvero.Common.Asset
{
    /// <summary>
    /// Holds one loaded asset: a sprite, an animation set, a sound or a template actor.
    /// </summary>
    public class Asset<T> : IDeepCloneable where T : class, IDeepCloneable
    {
        public T AssetContainer { get; set; }

        /// <summary>
        /// A copy with its own container.
        /// </summary>
        public object Clone()
        {
            return new Asset<T> { AssetContainer = this.AssetContainer == null ? null : this.AssetContainer.Clone() as T };
        }
    }
}
