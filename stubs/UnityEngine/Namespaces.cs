// Stand-in for the game engine: namespaces that scripts name in their using lines without calling
// anything in them; each holds one of the engine's marker types from there.
namespace UnityEngine.UI
{
    public interface ILayoutIgnorer
    {
    }
}

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler
    {
    }
}

namespace UnityEngine.Assertions
{
    public class AssertionException : System.Exception
    {
    }
}

namespace UnityEngine.Serialization
{
    public class FormerlySerializedAsAttribute : System.Attribute
    {
    }
}
