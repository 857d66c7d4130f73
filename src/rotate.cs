/*
 * Spins its object about local Z by two degrees each frame, after all Update calls.
 */
using UnityEngine;

public class rotate : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
	void LateUpdate ()
	{
		Vector3 eulers = transform.localEulerAngles;
		eulers.z += 2f;
		transform.localEulerAngles = eulers;
	}
}
