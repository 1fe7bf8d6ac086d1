using UnityEngine;

/// <summary>
/// A pick-up item of a level; GameControllerScript only keeps a list of them.
/// </summary>
public class ItemScript : MonoBehaviour {
}
