// Stand-in for the Unity engine's Animator (not the engine): only the type, which src/ names but never calls.
namespace UnityEngine
{
    public class Animator : Behaviour
    {
    }
}
