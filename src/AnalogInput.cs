/*
 * On-screen joystick. Pointer down and drag turn the touch into a direction inside the background
 * image, clamp it to the unit circle and move the knob to match. Pointer up recenters the knob and
 * zeroes the value. Direction returns the value in the XZ plane, so screen up maps to +z.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class AnalogInput : MonoBehaviour,IDragHandler, IPointerUpHandler, IPointerDownHandler {
	public Image analogInputBackground;
	public Image analogInputKnob;

	private bool isPointerDown = false;

	// The Value of the input.
	private Vector3 inputVector = Vector3.zero;

	public virtual void OnDrag(PointerEventData ped)
	{

		Vector2 p = Vector2.zero;

		RectTransformUtility.ScreenPointToLocalPointInRectangle(analogInputBackground.rectTransform, ped.position, ped.pressEventCamera, out p);
		
		p.x = (p.x / analogInputBackground.rectTransform.sizeDelta.x);
		p.y = (p.y / analogInputBackground.rectTransform.sizeDelta.y);
		
		
		// Maps the normalized local point to -1..1 whatever the pivot. With pivot 0.5, a point on
		// the right edge gives 0.5*2 - 0 = 1; with pivot 0 it gives 1*2 - 1 = 1.
		inputVector = new Vector3(p.x * 2 - (1 - ( analogInputBackground.rectTransform.pivot.x* 2)), 0, p.y * 2 - (1 - ( analogInputBackground.rectTransform.pivot.y *2)));
		
		
		
		if (inputVector.magnitude > 1.0f)
			inputVector.Normalize();
		
		// Move the input object
		if (analogInputKnob != null)
		{	
			Vector2 loSizeDelta = analogInputBackground.rectTransform.sizeDelta;
			Vector2 loSize = analogInputKnob.rectTransform.sizeDelta;
			// Knob travel is limited to half of (background size minus knob size), so at full
			// deflection the knob's edge meets the background's edge.
			analogInputKnob.rectTransform.anchoredPosition =   new Vector3(inputVector.x * ((loSizeDelta.x - loSize.x)* 0.5f),inputVector.z *  ((loSizeDelta.y - loSize.y) *0.5f));

		}

		Debug.Log(inputVector);
		
	}

	public virtual void OnPointerDown(PointerEventData ped)
	{
		isPointerDown = true;
		OnDrag(ped);
	}

	public virtual void OnPointerUp(PointerEventData ped)
	{
		if (analogInputKnob != null)
		{
			analogInputKnob.rectTransform.anchoredPosition = Vector3.zero;
		}
		inputVector = Vector3.zero;
		isPointerDown = false;
	}

	public Vector3 Direction()
	{
		return inputVector;
	}

	public bool IsPointerDown()
	{
		return isPointerDown;
	}
}
