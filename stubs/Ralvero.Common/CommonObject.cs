// Replaces the maker's common library (Ralvero.Common), which no registry serves: a small working
// stand-in written from PewEngine's calls.
namespace Ralvero.Common
{
    /// <summary>
    /// Anything with a name.
    /// </summary>
    public interface ICommonObject
    {
        string Name { get; set; }
    }

    /// <summary>
    /// Base for named game objects.
    /// </summary>
    public class CommonObject : ICommonObject
    {
        public string Name { get; set; }
    }

    /// <summary>
    /// An object that copies itself with its own state.
    /// </summary>
    public interface IDeepCloneable
    {
        object Clone();
    }
}
