// Stand-in for the Unity engine's sound, animation and UI types: data only, no sound output and no drawing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioSource : Component
    {
        public float volume = 1;
        public float pitch = 1;
        public bool isPlaying;

        /// <summary>
        /// isPlaying is never reset, because no clip plays or ends, unlike Unity, where it turns
        /// false when playback stops.
        /// </summary>
        public void Play() => isPlaying = true;
    }

    public class Animator : Component
    {
        // Names of the bool parameters that are true.
        public List<string> trueBools = new List<string>();

        public void SetBool(string name, bool value)
        {
            trueBools.Remove(name);
            if (value) trueBools.Add(name);
        }

        public bool GetBool(string name) => trueBools.Contains(name);
    }

    public class RectTransform : Component
    {
        public Vector2 sizeDelta = new Vector2(100, 100);
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        public Dictionary<string, float> parameters = new Dictionary<string, float>();

        /// <summary>
        /// Accepts any name and returns true, while Unity returns false for a parameter the mixer
        /// does not expose.
        /// </summary>
        public bool SetFloat(string name, float value)
        {
            parameters[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value) => parameters.TryGetValue(name, out value);
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    [Serializable]
    public class UnityEvent
    {
        UnityAction calls;

        public void AddListener(UnityAction call) => calls += call;
        public void Invoke() => calls?.Invoke();
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text = "";
        public Color color = new Color(0.19607843f, 0.19607843f, 0.19607843f, 1f);
    }

    public class Image : Component
    {
        public RectTransform rectTransform
        {
            get
            {
                RectTransform rt = GetComponent<RectTransform>();
                if (rt == null) rt = gameObject.AddComponent<RectTransform>();
                return rt;
            }
        }
    }

    public class Button : Component
    {
        [Serializable]
        public class ButtonClickedEvent : Events.UnityEvent
        {
        }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
    }

    public interface IPointerDownHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }
}
