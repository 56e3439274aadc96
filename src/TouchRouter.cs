/*
 * Forwards a touch on this object to the Gameplay component on the object tagged "Gameplay", which
 * is looked up on every call. If either is missing, the touch is silently ignored.
 */
using UnityEngine;

public class TouchRouter : MonoBehaviour {

	public void OnObjectTouched () { 
        GameObject gp = GameObject.FindGameObjectWithTag("Gameplay");
        if (gp != null)
        {
            Gameplay gameplay = gp.GetComponent<Gameplay>();
            if (gameplay != null)
            {
                Debug.Log("TouchRouter - onObjectTouched: " + gameObject.name);
                gameplay.OnObjectTouched(this.gameObject);
            }
        }
	}
}
