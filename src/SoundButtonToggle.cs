using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Sound button whose sprite also serves as the on/off state. The setters only change the image,
/// while OnSoundToggled flips it and informs the Gameplay object found by name.
/// </summary>
public class SoundButtonToggle : MonoBehaviour {
	public Sprite soundOnImage;
	public Sprite soundOffImage;
	private Image buttonImage;
	private Gameplay gameplay;

	// Use this for initialization
	void Start () {
		buttonImage = GetComponent<Image> ();
		gameplay = GameObject.Find ("Gameplay").GetComponent<Gameplay> ();
	}

	public void SetSoundOn()
	{
		// Fetched here because these setters can run before Start.
		if (buttonImage == null) {
			buttonImage = GetComponent<Image> ();
		}
		buttonImage.sprite = soundOnImage;
	}
	public void SetSoundOff()
	{
		if (buttonImage == null) {
			buttonImage = GetComponent<Image> ();
		}
		buttonImage.sprite = soundOffImage;
	}

	public void OnSoundToggled(){
		// Needs Start to have run, since gameplay is only set there.
		if (buttonImage.sprite == soundOnImage) {
			buttonImage.sprite = soundOffImage;
			//Turn sound off
			gameplay.OnSoundChanged(false);
		} else {
			buttonImage.sprite = soundOnImage;

			//Turn sound on
			gameplay.OnSoundChanged(true);
		}
	}
}
