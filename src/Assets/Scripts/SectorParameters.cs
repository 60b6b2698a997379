/*
 * Carries a sector's canSwipe flag, which is true unless cleared.
 */
using UnityEngine;

public class SectorParameters : MonoBehaviour
{
	public bool canSwipe = true;
}
