/*
 * Pulses an element: the Start coroutine swaps the scale and alpha targets between max and min
 * every delay seconds, and Update eases the transform scale, the graphic alpha, or both toward
 * them.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class Glow : MonoBehaviour {
	public GlowType glowType;

	public Graphic graphic;


	public float delay;
	public Vector2 maxScale;
	public Vector2 minScale;
	public float maxAlpha;
	public float minAlpha;

	private Vector2 targetScale;
	private float targetAlpha;

	public float multiplier = 1;

    private IEnumerator Start() {
        while (true) {
            targetAlpha = maxAlpha;
            targetScale = maxScale;
            yield return new WaitForSeconds(delay);
            targetAlpha = minAlpha;
            targetScale = minScale;
            yield return new WaitForSeconds(delay);
        }
    }

	void Update() {
        if(glowType == GlowType.Scale || glowType == GlowType.Both)
		    transform.localScale = Vector2.Lerp(transform.localScale, targetScale, multiplier * Time.deltaTime);
        if (glowType == GlowType.Alpha || glowType == GlowType.Both) {
            Color c = graphic.color;
            c.a = Mathf.Lerp(c.a, targetAlpha, multiplier * Time.deltaTime);
            graphic.color = c;
        }
    }
    public enum GlowType {
        Scale, Alpha, Both
    }
}
