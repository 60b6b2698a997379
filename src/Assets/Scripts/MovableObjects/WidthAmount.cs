/*
 * A width value that a zone carries; it is 9 unless set.
 */
using UnityEngine;

public class WidthAmount : MonoBehaviour
{
	public float _Amount = 9.0f;
}
