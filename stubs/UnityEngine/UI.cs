// Stand-in for Unity's engine: the UI graphics and buttons, events and pointer event data.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
        Coroutine fade;

        /// <summary>Fades the colour's alpha to the target over the duration, replacing a fade under way.</summary>
        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
        {
            // The ignoreTimeScale argument is ignored, and the fade always runs on scaled time by
            // writing color.a. Unity instead fades the canvas renderer's alpha and leaves color as
            // it was set.
            StopCoroutine(fade);
            fade = StartCoroutine(Fade(color.a, alpha, duration));
        }

        IEnumerator Fade(float from, float to, float duration)
        {
            float start = Time.time;
            while (Time.time - start < duration)
            {
                color.a = Mathf.Lerp(from, to, (Time.time - start) / duration);
                yield return null;
            }
            color.a = to;
        }
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Image : Graphic { }

    public class Button : MonoBehaviour
    {
        public Events.UnityEvent onClick = new Events.UnityEvent();
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => listeners.Add(call);
        public void Invoke() { foreach (UnityAction call in listeners.ToArray()) call(); }
    }
}

namespace UnityEngine.EventSystems
{
    public class BaseEventData { }

    public class PointerEventData : BaseEventData
    {
        public Vector2 position, delta;
    }
}
