/*
 * Copies the target object's position onto this object every frame.
 */
using UnityEngine;

public class FollowLight2d : MonoBehaviour {

	public GameObject toFollow;

	void Update () {
		gameObject.transform.position = toFollow.transform.position;
	}
}
