// Stand-in for the engine's UI: events, buttons, toggles, sliders, texts and images.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => listeners.Add(call);
        public void RemoveAllListeners() => listeners.Clear();

        public void Invoke()
        {
            foreach (var call in listeners.ToList()) call();
        }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Graphic : MonoBehaviour { public Color color = new Color(1, 1, 1); }
    public class Image : Graphic { public Sprite sprite; }
    public class Text : Graphic { public string text = ""; }

    public struct ColorBlock
    {
        public Color normalColor, disabledColor;
    }

    public class Selectable : MonoBehaviour
    {
        public Image image;
        public ColorBlock colors = new ColorBlock { normalColor = new Color(1, 1, 1), disabledColor = new Color(0.784f, 0.784f, 0.784f, 0.502f) };
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    /// <summary>
    /// Setting isOn here raises no event. Unity's Toggle fires onValueChanged when the value
    /// changes.
    /// </summary>
    public class Toggle : Selectable { public bool isOn; }
    public class Slider : Selectable
    {
        float current;
        public float value { get => current; set => current = System.Math.Clamp(value, 0f, 1f); }
    }
    public class CanvasScaler : MonoBehaviour { public float matchWidthOrHeight; }
}
