/*
 * Applies its own time scale to Unity's unscaled frame delta, so it does not depend on
 * Time.timeScale.
 */
using UnityEngine;

public class GameTime {
	float mTimeScale = 1f;


	public float deltaTime
	{		
		get { return Time.unscaledDeltaTime * mTimeScale; }
	}	
	
	public float fixedDeltaTime
	{		
		get { return Time.fixedDeltaTime * mTimeScale; }
	}

	public float timeScale
	{		
		get { return mTimeScale; }

		set
		{
			// A negative scale pauses the editor through Debug.Break but is still stored.
			if(value<0) {
				Debug.Break();
			}
			mTimeScale = value;
		}
	}


}
