/*
 * Coroutine helpers for timed motion, scaling, color fades and deferred actions, meant to be run
 * with StartCoroutine. The tweens record their start values and Time.time, then apply a lerp at
 * the fraction elapsed / duration. With smooth set they use its square root, which moves fast
 * early and slows near the end. They wait for the end of each frame and measure elapsed time only
 * after each wait, so the first step always uses fraction 0. A duration of zero or less skips the
 * loop entirely.
 */
using System;
using System.Collections;
using UnityEngine;

public class Utils
{
	    /// <summary>
	    /// items and targets are paired by index, so targets must be at least as long as items;
	    /// start positions are read once, in world space.
	    /// </summary>
	    public static IEnumerator MoveItems(Transform[] items, Vector3[] targets, float duration, Action onEnd = null, bool smooth = false)
    {
        float t = Time.time;
        float dt = 0;
        Vector3[] starts = new Vector3[items.Length];
        for (int i = 0; i < items.Length; ++i)
        {
            starts[i] = items[i].position;
        }

        if (smooth)
        {
            while (dt < duration)
            {
                for (int i = 0; i < items.Length; ++i)
                {
                    // At half the duration the smooth fraction is sqrt(0.5) = 0.707.
                    items[i].position = Vector3.Lerp(starts[i], targets[i], Mathf.Sqrt(dt / duration));
                }
                yield return new WaitForEndOfFrame();
                dt = Time.time - t;

            }
        }
        else
        {
            while (dt < duration)
            {
                for (int i = 0; i < items.Length; ++i)
                {
                    items[i].position = Vector3.Lerp(starts[i], targets[i], dt / duration);
                }
                yield return new WaitForEndOfFrame();
                dt = Time.time - t;

            }
        }

        // Snaps each item exactly to its target, because the loop ends before the fraction reaches
        // 1.
        for (int i = 0; i < items.Length; ++i)
        {
            items[i].position = targets[i];
        }
        if (onEnd != null)
        {
            onEnd();
        }
    }


    public static IEnumerator MoveItem(Transform item, Vector3 target, float duration, Action onEnd = null, bool smooth = false)
    {
        float t = Time.time;
        float dt = 0;
        Vector3 start = item.position;

        if (smooth)
        {
            while (dt < duration)
            {
                item.position = Vector3.Lerp(start, target, Mathf.Sqrt(dt / duration));
                yield return new WaitForEndOfFrame();
                dt = Time.time - t;

            }
        }
        else
        {
            while (dt < duration)
            {
                item.position = Vector3.Lerp(start, target, dt / duration);
                yield return new WaitForEndOfFrame();
                dt = Time.time - t;

            }
        }

        item.position = target;
        if (onEnd != null)
        {
            onEnd();
        }
    }

    /// <summary>
    /// Rotation is eased with Quaternion.Lerp at the same fraction as the position.
    /// </summary>
    public static IEnumerator MoveAndRotateItem(Transform item, Vector3 target, Quaternion targetRotation, float duration, Action onEnd = null, bool smooth = false)
    {
        float t = Time.time;
        float dt = 0;
        Vector3 start = item.position;
        Quaternion startRot = item.rotation;
        if (smooth)
        {
            while (dt < duration)
            {
                item.position = Vector3.Lerp(start, target, Mathf.Sqrt(dt / duration));
                item.rotation = Quaternion.Lerp(startRot, targetRotation, Mathf.Sqrt(dt / duration));
                yield return new WaitForEndOfFrame();
                dt = Time.time - t;

            }
        }
        else
        {
            while (dt < duration)
            {
                item.position = Vector3.Lerp(start, target, dt / duration);
                item.rotation = Quaternion.Lerp(startRot, targetRotation, dt / duration);

                yield return new WaitForEndOfFrame();
                dt = Time.time - t;

            }
        }

        item.position = target;
        item.rotation = targetRotation;

        if (onEnd != null)
        {
            onEnd();
        }
    }

    /// <summary>
    /// Waits in real time, so Time.timeScale does not delay it, unlike the Time.time-based tweens.
    /// </summary>
    public static IEnumerator DoDelayed(float delay, Action action)
    {
        yield return new WaitForSecondsRealtime(delay);
        action();
    }

    /// <summary>
    /// Works on localScale rather than world values.
    /// </summary>
    public static IEnumerator ScaleItem(Transform item, Vector3 targetScale, float duration, Action onEnd = null, bool smooth = false)
    {
        float t = Time.time;
        float dt = 0;
        Vector3 start = item.localScale;
        if (smooth)
        {
            while (dt < duration)
            {
                item.localScale = Vector3.Lerp(start, targetScale, Mathf.Sqrt(dt / duration));
                yield return new WaitForEndOfFrame();
                dt = Time.time - t;

            }
        }
        else
        {
            while (dt < duration)
            {
                item.localScale = Vector3.Lerp(start, targetScale, dt / duration);
                yield return new WaitForEndOfFrame();
                dt = Time.time - t;
            }
        }


        item.localScale = targetScale;
        if (onEnd != null)
        {
            onEnd();
        }
    }

    /// <summary>
    /// onChange never receives 1, so a caller that needs the end value has to set it in onEnd or
    /// afterward.
    /// </summary>
    public static IEnumerator DoOverTime(float duration, Action<float> onChange, Action onEnd = null, bool smooth = false)
    {
        float t = Time.time;
        float dt = 0;
        if (smooth)
        {
            while (dt < duration)
            {
                if (onChange != null)
                {
                    onChange(Mathf.Sqrt(dt / duration));
                }
                yield return new WaitForEndOfFrame();
                dt = Time.time - t;
            }
        }
        else
        {
            while (dt < duration)
            {
                if (onChange != null)
                {
                    onChange(dt / duration);
                }
                yield return new WaitForEndOfFrame();
                dt = Time.time - t;
            }
        }

        if (onEnd != null)
        {
            onEnd();
        }
    }

    /// <summary>
    /// Same as DoOverTime but timed by Time.unscaledTime, so it keeps running when Time.timeScale
    /// is 0.
    /// </summary>
    public static IEnumerator DoOverUnscaledTime(float duration, Action<float> onChange, Action onEnd = null, bool smooth = false)
    {
        float t = Time.unscaledTime;
        float dt = 0;
        if (smooth)
        {
            while (dt < duration)
            {
                if (onChange != null)
                {
                    onChange(Mathf.Sqrt(dt / duration));
                }
                yield return new WaitForEndOfFrame();
                dt = Time.unscaledTime - t;
            }
        }
        else
        {
            while (dt < duration)
            {
                if (onChange != null)
                {
                    onChange(dt / duration);
                }
                yield return new WaitForEndOfFrame();
                dt = Time.unscaledTime - t;
            }
        }

        if (onEnd != null)
        {
            onEnd();
        }
    }

    /// <summary>
    /// Polls once per frame until the given unscaled time has passed.
    /// </summary>
    public static IEnumerator WaitForSecondsUnscaled(float duration)
    {
        float t = Time.unscaledTime;
        while ((Time.unscaledTime - t) < duration)
        {
            yield return null;
        }
    }
    
    public static IEnumerator DoAfterCondition(Action action, Func<bool> condition)
    {
        // The condition is first checked immediately, so the action runs at once if it already
        // holds.
        while (!condition())
        {
            yield return null;
        }
        action();
    }

    public static IEnumerator CrossFade(Color a, Color b, float duration, Action<Color> onColorChange, Action onEnd = null)
    {
        float t = Time.time;
        float dt = 0;

        while (dt < duration)
        {
            if (onColorChange != null)
            {
                onColorChange(Color.Lerp(a, b, dt / duration));
            }
            yield return new WaitForEndOfFrame();
            dt = Time.time - t;
        }
        
        // Ends on exactly b before onEnd runs, since the loop stops short of fraction 1.
        onColorChange(b);
        if (onEnd != null)
        {
            onEnd();
        }
    }
}
