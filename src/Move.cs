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
            if (!Mathf.Approximately(obj.transform.position.magnitude, posEnd.magnitude))
            {
                obj.transform.position = Vector3.Lerp(obj.transform.position, posEnd, duration * Time.deltaTime);
                return;
            }
        }

        if (moving)
        {
            if (Mathf.Approximately(obj.transform.position.magnitude, posEnd.magnitude))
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
