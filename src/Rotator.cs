using UnityEngine;

public class Rotator : MonoBehaviour
{
    public bool IsContinuos = false;
    public float Rate = 2;
    void Update()
    {
        if (IsContinuos == true)
        {
            transform.Rotate(0, 0, Rate);
        }
        else
        {
            float rate = 0.4f + 2f * Mathf.Abs(Mathf.Sin(Time.time * 3));
            transform.Rotate(0, 0, rate);
        }
    }
}
