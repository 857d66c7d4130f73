/*
 * Defines the three ray colours; RayColors holds their display tints, indexed by the enum's
 * integer value.
 */
using UnityEngine;

public class Config : MonoBehaviour {

	public enum RayColor {
		Red,
		Green,
		Blue
	}
	public static Color[] RayColors = {
		new Color(1f, 81f/255f, 109f/255f),
		new Color(96f/255f, 1f, 187f/255f),
		new Color(67f/255f, 220f/255f, 1f)
	};
}
