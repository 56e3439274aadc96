/*
 * Eases obj toward posEnd each frame while moving is set, then calls Clear once both x and y
 * approximately match, stopping motion and keeping the reached target in posIni.
 */
using UnityEngine;

public class Move : MonoBehaviour
{
	public float duration;
	public Vector2 posIni;
	public Vector2 posEnd;
	public bool moving;
	private Gameplay gameplay;
	
	public GameObject obj;
	void Start ()
	{

	}
	
	// Update is called once per frame
	void Update ()
	{
        if (moving)
        {
            if (!Mathf.Approximately(obj.transform.position.x, posEnd.x) || !Mathf.Approximately(obj.transform.position.y, posEnd.y))
            {
                // Covers duration * deltaTime of the remaining gap each frame: duration 5 at
                // deltaTime 0.02 closes 10%.
                obj.transform.position = Vector3.Lerp(obj.transform.position, posEnd, duration * Time.deltaTime);
                return;
            }
        }

        if (moving)
        {
            if (Mathf.Approximately(obj.transform.position.x, posEnd.x) && Mathf.Approximately(obj.transform.position.y, posEnd.y))
            {
                Clear();
            }
        }
    }

    public void Clear () { 
		moving = false;
		posIni = posEnd;
		posEnd.x = -1;
		posEnd.y = -1;
    }
}
