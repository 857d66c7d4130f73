/*
 * Sways the object's local x as amplitudeX * sin(omegaX * t), where t counts time while this
 * component updates; with amplitude 2 and omegaX 20, x swings between -2 and 2 every 0.31 seconds.
 */
using UnityEngine;

public class SineMotion : MonoBehaviour
{
    public float amplitudeX = 2;
    public float omegaX = 1;
    float elapsedTime = 0;
    public void Update()
    {
        elapsedTime += Time.deltaTime;
        SetX(amplitudeX * Mathf.Sin(omegaX * elapsedTime));
    }

    public void SetX(float x)
    {
        Vector2 localPosition = transform.localPosition;
        localPosition.x = x;
        transform.localPosition = localPosition;
    }
}
