/*
 * Opens urlToOpen through Application.OpenURL whenever OnClick is invoked.
 */
using UnityEngine;

public class OpenUrlOnClick : MonoBehaviour
{
	public string urlToOpen = "http://";

	public void OnClick() {
		Application.OpenURL(urlToOpen);
	}
}
