/*
 * Plain data holder pairing a position with an angle, an integer location and an endpoint flag.
 */
using UnityEngine;

namespace DynamicLight2D
{
	public class verts
	{
		public float angle { get; set; }
		public int location { get; set; }
		public Vector3 pos { get; set; }
		public bool endpoint { get; set; }
	}
}
