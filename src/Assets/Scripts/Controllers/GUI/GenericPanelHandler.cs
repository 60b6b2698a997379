/*
 * Base for panels that appear and disappear by activating their GameObject. _isBlocked is true
 * while hidden and is cleared only after OnShowBegin has run in Show.
 */
using UnityEngine;

public class GenericPanelHandler : MonoBehaviour
{
	protected bool _isBlocked = true;
	protected string _panelName;

	//! called in Awake: the panel starts hidden and blocked
	protected void Init(string panelName)
	{
		_panelName = panelName;
		HideImmidiate();
	}

	public void Show()
	{
		gameObject.SetActive(true);
		OnShowBegin();
		_isBlocked = false;
	}

	public void Hide()
	{
		HideImmidiate();
	}

	public void HideImmidiate()
	{
		_isBlocked = true;
		gameObject.SetActive(false);
	}

	protected virtual void OnShowBegin()
	{
	}

	public bool isShown { get { return gameObject.activeSelf; } }
}
