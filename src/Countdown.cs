/*
 * Loads a scene by build index in the background but holds back activation until at least timeout
 * seconds have passed. For a 2 s load and the default 5 s timeout, it waits another 3 s.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;

public class Countdown : MonoBehaviour {

	public float timeout = 5.0f;
	public int sceneToLoad = 1;

	public void Start()
	{
		StartCoroutine(WaitTimeout());

	}

	IEnumerator WaitTimeout()
	{
		float loadStart = Time.realtimeSinceStartup;
		AsyncOperation async = SceneManager.LoadSceneAsync(sceneToLoad);
		async.allowSceneActivation = false;
		// While activation is held back, progress stops at 0.9, so reaching it means loading is
		// done.
		while (async.progress < 0.9f)
			yield return null;

		float loadEnd = Time.realtimeSinceStartup - loadStart;

		if (loadEnd < timeout) 
		{	
			yield return new WaitForSeconds (timeout - loadEnd);
		}

		Debug.Log ("Load = " + loadEnd);
		async.allowSceneActivation = true;
		yield break;
	}
}
