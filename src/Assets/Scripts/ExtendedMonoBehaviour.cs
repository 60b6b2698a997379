/*
 * Switches its own GameObject on or off. With recursive true, every descendant is also set one by
 * one.
 */
using UnityEngine;

public class ExtendedMonoBehaviour : MonoBehaviour
{
	public void ActivateObjectAndChildren(bool recursive)
	{
		SetActive(gameObject, true, recursive);
	}

	public void DeactivateObjectAndChildren(bool recursive)
	{
		SetActive(gameObject, false, recursive);
	}

	private static void SetActive(GameObject obj, bool state, bool recursive)
	{
		obj.SetActive(state);
		if (recursive)
		{
			foreach (Transform child in obj.transform)
			{
				SetActive(child.gameObject, state, true);
			}
		}
	}
}
