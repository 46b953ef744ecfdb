// Stand-in for the Unity engine's Ray (not the engine): only the type; src/ makes rays but never reads them.
namespace UnityEngine
{
    public struct Ray
    {
    }
}
