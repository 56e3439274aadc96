using UnityEngine;

public class RotateController : MonoBehaviour 
{
	public float speed = 1;
	private float angle;
	private RectTransform transf;

	// Use this for initialization
	void Start () 
	{
		transf = GetComponent<RectTransform>();
	}
	
	// Update is called once per frame
	void Update () 
	{

			angle = angle + speed*Time.deltaTime;
			// Wrapping keeps the angle's magnitude below 360, so float precision holds over long
			// sessions.
			angle = angle % 360.0f;
			transf.localRotation = Quaternion.AngleAxis(angle, new Vector3(0,0,1));


	}


}
