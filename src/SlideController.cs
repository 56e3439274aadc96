/*
 * Moves a UI element back and forth horizontally around its starting x, turning once it passes
 * distance on either side, so it can go up to one frame past that limit. The sign of initialDir
 * picks the starting direction and its size scales the speed; a value of zero never moves.
 */
using UnityEngine;

public class SlideController : MonoBehaviour 
{
	public float distance = 100;
	public float speed = 1;
	public float initialDir = 1;
	private float dir;
	private float centerx;
	private RectTransform transf;
	private float accumPosx;

	// Use this for initialization
	void Start () 
	{
		transf = GetComponent<RectTransform>();
		centerx = transf.localPosition.x;
		accumPosx = 0;
		dir = initialDir;
	}
	
	// Update is called once per frame
	void Update () 
	{
		accumPosx = accumPosx + dir*speed*Time.deltaTime;
		if((dir<0 && accumPosx<-distance) || (dir>0 && accumPosx>distance))
		{
			dir = dir*-1;
		}

		transf.localPosition = new Vector3(accumPosx+centerx, transf.localPosition.y, transf.localPosition.z);

	}


}
