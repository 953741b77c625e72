// Stand-in for the Unity engine (not Unity's code): the UI components that the game uses.
using System;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        public string text = string.Empty;
        public int fontSize = 12;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Selectable : MonoBehaviour
    {
        [NonSerialized] internal static Selectable current;

        public bool interactable = true;

        public void Select()
        {
            Selectable.current = this;
        }
    }

    /// <summary>
    /// A pointer click invokes onClick only while the button is active, enabled and interactable.
    /// </summary>
    public class Button : Selectable, IPointerClickHandler
    {
        public UnityEvent onClick = new UnityEvent();

        public void OnPointerClick(PointerEventData eventData)
        {
            if (this.isActiveAndEnabled && this.interactable)
            {
                this.onClick.Invoke();
            }
        }
    }

    /// <summary>
    /// The host types into the field and submits it through onEndEdit.
    /// </summary>
    public class InputField : Selectable
    {
        public string text = string.Empty;
        public UnityEvent<string> onEndEdit = new UnityEvent<string>();

        internal bool isFocused { get; private set; }

        public void ActivateInputField()
        {
            this.isFocused = true;
        }
    }

    public class LayoutElement : MonoBehaviour
    {
        public float preferredHeight = -1f;
    }

    /// <summary>
    /// Estimates the size that a Text needs from its lines and font size.
    /// </summary>
    public static class LayoutUtility
    {
        public static float GetPreferredWidth(RectTransform rect)
        {
            Text text = rect.GetComponent<Text>();
            return text == null ? 0f : text.text.Split('\n').Max(line => line.Length) * text.fontSize * 0.5f;
        }

        public static float GetPreferredHeight(RectTransform rect)
        {
            Text text = rect.GetComponent<Text>();
            return text == null ? 0f : text.text.Split('\n').Length * text.fontSize * 1.2f;
        }
    }
}

namespace UnityEngine
{
    public class Canvas : Behaviour
    {
    }

    public class Sprite : Object
    {
    }

    public class TextAsset : Object
    {
        public TextAsset(string text)
        {
            this.text = text;
        }

        public string text { get; private set; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class MultilineAttribute : Attribute
    {
    }
}
