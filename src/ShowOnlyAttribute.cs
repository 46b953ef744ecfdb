using UnityEngine;

/// <summary>
/// Marks a field the inspector shows but does not let anyone edit.
/// </summary>
public class ShowOnlyAttribute : PropertyAttribute
{
}
