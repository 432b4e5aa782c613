using UnityEngine;

/// <summary>
/// Behaviour with no logic of its own; it only hosts coroutines (URLRequest).
/// </summary>
public class MonoBehaviourEmpty : MonoBehaviour
{
}
