using UnityEngine;

/// <summary>
/// Data-only component with no callbacks of its own.
/// </summary>
public class ModularBox : MonoBehaviour
{
	//! the block's length along z, from its position forward
	public float zScale = 100.0f;
}
