/*
 * Keeps two sprite fields and sets the object's Image sprite to whichever sprite SetImage is
 * given.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonToggle : MonoBehaviour {
	public Sprite g_plus_loginImage;
	public Sprite g_plus_logoutImage;

	public void SetImage(Sprite image)
	{
		GetComponent<Image>().sprite = image;
	}
}
