using UnityEngine;

/// <summary>
/// The scene "Samples": the reusable components that the game's objects don't carry, and the
/// soft-mask samples.
/// </summary>
public static class SamplesScene
{
    public static void Build()
    {
    }
}
