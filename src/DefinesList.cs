/*
 * Holds boolean flags for build variants and cheats, set in the inspector.
 */
using UnityEngine;

public class DefinesList : MonoBehaviour {

	public bool USE_G_PLUS = true;
	public bool SLIDEME_BUILD = false;
	public bool AMAZON_BUILD = false;

	public bool USE_CHEATS = false;
}
