/*
 * Captures PNG screenshots of the game for every supported language at each configured resolution,
 * started by the A (both orientations), P (portrait only) or L (landscape only) key. Start removes
 * the object unless enableScreenshot is set. Update picks the orientation flags and starts the
 * coroutine, which switches language, tells gameplay about the change, sets each resolution and
 * saves into a per-language folder. The static running flag is true while the coroutine works.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using System.IO;
using SmartLocalization;

public class CaptureScreenshot : MonoBehaviour {

	public bool enableScreenshot = false;

	[Serializable]
	public class Res
	{
		public int width;
		public int height;
	}
	public Res[] resolutions;

	public Gameplay gameplay;

	private bool landscape = true;
	private bool portrait = true;
	public static bool running = false;

	void Start()
	{

		if (!enableScreenshot)
			Destroy(gameObject);
	}
	/// <summary>
	/// The name carries the requested size, even when a smaller scaled size is the one captured,
	/// and a timestamp down to the second.
	/// </summary>
	public static string ScreenShotName(int width, int height) {
		return string.Format("screen_{0}x{1}_{2}.png", 
			width, height, DateTime.Now.ToString ("yyMMddHHmmss"));
	}
	
	void Update()
	{
		bool takeIt = false;
		if(UnityEngine.Input.GetKeyDown(KeyCode.A))
		{
			takeIt = true;
			landscape = portrait = true;
		}
		else if(UnityEngine.Input.GetKeyDown(KeyCode.P))
		{
			takeIt = true;
			portrait = true;
			landscape = false;
		}
		else if(UnityEngine.Input.GetKeyDown(KeyCode.L))
		{
			takeIt = true;
			landscape = true;
			portrait = false;
		}

		if(takeIt)
			StartCoroutine(TakeScreenshot());
	}

	IEnumerator TakeScreenshot()
	{
		running = true;
		List<SmartCultureInfo> lang = LanguageManager.Instance.GetSupportedLanguages ();
		for(int k = 0; k < lang.Count; k++){
			LanguageManager.Instance.ChangeLanguage(lang[k].languageCode);
			gameplay.OnChangeLanguage();
			for (int r = 0; r < resolutions.Length; r++)
			{
				int w = resolutions[r].width;
				int h = resolutions[r].height;
				
				// Square sizes, where w equals h, are never skipped, since neither test applies.
				if((w > h && !landscape) ||
				   (w < h && !portrait))
					continue;
				
				float mult = 1;
				bool resolutionOK = false;
				string ssname = ScreenShotName(w, h);
				
				Debug.Log("Salvando " + ssname);


				string path = Application.dataPath + "/screenshots/" + LanguageManager.Instance.CurrentlyLoadedCulture.languageCode;
				if(!Directory.Exists(path))
				{
					Directory.CreateDirectory(path);
				}
				
				w = (int)(w * mult);
				h = (int)(h * mult);
				
				Screen.SetResolution(w, h, false);
				
				yield return new WaitForEndOfFrame();
				
				// If the window cannot reach the requested height, the size shrinks by 1% steps,
				// keeping its aspect ratio, and is rechecked after each frame: 1920 tall becomes
				// 1900 after the int cast.
				while(!resolutionOK)
				{
					if(Screen.height != h)
					{
						mult -= 0.01f;
						w = (int)(resolutions[r].width * mult);
						h = (int)(resolutions[r].height * mult);
						Screen.SetResolution(w, h, false);
						
						yield return new WaitForEndOfFrame();
					}
					else
					{
						resolutionOK = true;
					}
				}
				
				// The file is written below Application.dataPath, in a folder named by the
				// language code.
				Application.CaptureScreenshot(path + "/" + ssname);
				
				yield return new WaitForEndOfFrame();
			}
		}
		running = false;
	}
}
