/*
 * Holds a GameObject reference and an integer position as public fields.
 */
using UnityEngine;

public class Person : MonoBehaviour
{
	public GameObject obj;
	public int position;
}
