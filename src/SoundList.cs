using UnityEngine;

public class SoundList : MonoBehaviour {

	public AudioClip backgroundMusic;
	public AudioClip endgameSuccess;
	public AudioClip buttonClick;
	public AudioClip pieceClick;
	public AudioClip detectorWrong;
	public AudioClip detectorCorrect;
	public AudioClip gameOver;
	public AudioClip newRecord;

	private AudioSource streamingSource; 
	private AudioSource sfxSource;

	void Awake () {
		// Add the needed audio sources
		streamingSource = gameObject.AddComponent<AudioSource>();
		// Music and effects get separate sources, so playing an effect never stops the looping
		// music.
		sfxSource = gameObject.AddComponent<AudioSource>();

		// Setup the audio source channels
		streamingSource.volume = 0.4f;
		sfxSource.volume = 1.0f;
	}

	public void SetMasterVolume (float vol)
	{
		// This scales every source at once. The music stays at 0.4 of this value.
		AudioListener.volume = vol;
	}

	public void PlayStreaming (AudioClip clip) {
		streamingSource.clip = clip;
		streamingSource.loop = true;
		streamingSource.Play();
	}
	
	// Example of how to play a SFX sound
	public void Play (AudioClip clip) {
		// Replacing the clip cuts off any effect that is still playing.
		sfxSource.clip = clip;
		sfxSource.Play();
	}
}
