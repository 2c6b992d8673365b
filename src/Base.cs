using UnityEngine;

/// <summary>
/// The game's base behaviour, which AndroidTool derives from.
/// </summary>
public class Base : MonoBehaviour
{
}
