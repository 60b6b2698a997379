/*
 * Empty component with only a public parameterless constructor; it holds no state and no
 * behaviour.
 */
using UnityEngine;

public class PanelLevelSelect : MonoBehaviour {

	public PanelLevelSelect() { }
}
