/*
 * A rotatable puzzle piece. ChangeState steps cyclically through the Rotations angles and turns
 * the object to the chosen one over half a second. A trigger tagged SpeakerWave causes a step, and
 * one tagged Ray plays a random clip unless a clip is already playing. Refract returns a
 * colour-dependent direction, using the factor from prismInFactors indexed by the ray colour.
 */
using System.Collections.Generic;
using UnityEngine;

public class LevelElement : MonoBehaviour {

	[Header("References")]
	public AudioSource sfx;
	public AudioClip[] sfxClips;
	/// <summary>
	/// Index into Rotations of the angle the piece is at or turning toward.
	/// </summary>
	public int CurrentRotationIndex;

	[Header("Filter")]
	public Config.RayColor filterColor;

	[Header("General Properties")]
	public float[] Rotations = new float[1];

	[Header("Prism")]
	public float prismOutFactor = 1f;
	/// <summary>
	/// One factor per RayColor in enum order; Refract reads the entry for the ray's colour.
	/// </summary>
	public float[] prismInFactors = new float[]
	{
		1.5f,
		1.6f,
		1.7f
	};

	List<Collider2D> entered = new List<Collider2D>();
	/// <summary>
	/// Wraps with modulo, so with three angles index 2 steps to 0; an empty Rotations array makes
	/// the integer modulo throw.
	/// </summary>
	[ContextMenu("Change State")]
	public void ChangeState()
	{
		// Iterate over rotation states if possible
		CurrentRotationIndex = (CurrentRotationIndex + 1) % Rotations.Length;
		StartCoroutine (rotateItem(Rotations[CurrentRotationIndex]));
	}
	System.Collections.IEnumerator rotateItem(float degree)
	{
		float startAng = transform.eulerAngles.z;
		// LerpAngle takes the shorter way round, so 350 to 10 passes through 0 rather than 180.
		yield return StartCoroutine(Utils.DoOverTime(0.5f, (dt) => {
			Vector3 eulers = transform.eulerAngles;
			eulers.z = Mathf.LerpAngle(startAng, degree, dt);
			transform.eulerAngles = eulers;
		}));

		// Finish rotation
		Vector3 finalEulers = transform.eulerAngles;
		// Snaps exactly to the target so the final angle does not depend on the last interpolation
		// step.
		finalEulers.z = degree;
		transform.eulerAngles = finalEulers;
	}

	// Refraction (used by prism)
	public Vector2 Refract (Vector2 inVector, Vector2 normal, bool wasInside, Config.RayColor rayCol)
	{
		float eta = prismInFactors [(int)rayCol];
		// Example for Green with prismOutFactor 1: eta2 = 1 / 1.6 = 0.625.
		float eta2 = (prismOutFactor / eta);
		// Entering and leaving both multiply by eta2, below 1 while prismOutFactor is below eta,
		// so xComp2 stays below 1 and Mathf.Sqrt never takes a negative.
		if (!wasInside) 
		{
			// get xComp, use increase law based on factor
			float xComp2 = (1 - Vector2.Dot(inVector, normal) * Vector2.Dot(inVector, normal)) * eta2;
			return new Vector2 (xComp2, Mathf.Sqrt(1 - xComp2 * xComp2));
		} 
		else 
		{
			float xComp2 = (1 - Vector2.Dot (inVector, normal) * Vector2.Dot (inVector, normal)) * eta2;
			return new Vector2 (xComp2, Mathf.Sqrt (1 - xComp2 * xComp2));
		}
	}

	void OnTriggerEnter2D (Collider2D other)
	{
		if (entered.Contains (other))
			return;
		
		if (other.CompareTag ("SpeakerWave"))
		{
			ChangeState ();
		} else if (other.CompareTag ("Ray"))
		{
			if (!sfx.isPlaying)
			{
				// Integer Random.Range excludes its upper bound, so every index picked is valid.
				sfx.clip = sfxClips [Random.Range (0, sfxClips.Length)];
				sfx.Play ();
			}
		}

		print ("ElementTrigger, tag: " + other.tag);
	}
	void OnTriggerExit2D (Collider2D other)
	{
		if (entered.Contains (other))
		{
			entered.Remove (other);
		}

		// Steps back after each removal so the element shifted into slot i is not skipped.
		for (int i = 0; i < entered.Count; i++)
		{
			if (entered [i] == null)
			{
				entered.RemoveAt (i);
				i--;
			}
		}
	}
}
