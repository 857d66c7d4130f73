using UnityEngine;

public class Rotator : MonoBehaviour
{
    public bool IsContinuos = false;
    /// <summary>Degrees a frame at 60 frames a second, so the spin keeps its speed at any frame rate.</summary>
    public float Rate = 2;
    void Update()
    {
        if (IsContinuos == true)
        {
            transform.Rotate(0, 0, Rate * 60 * Time.deltaTime);
        }
        else
        {
            float rate = 0.4f + 2f * Mathf.Abs(Mathf.Sin(Time.time * 3));
            transform.Rotate(0, 0, rate * 60 * Time.deltaTime);
        }
    }
}
