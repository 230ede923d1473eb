// Stand-in for Unity's UI (UnityEngine.UI) and events (UnityEngine.Events): components that hold
// their state; nothing is laid out or drawn. A tap is `button.onClick.Invoke()`.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public abstract class UnityEventBase { }

    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) { listeners.Add(call); }
        public void RemoveListener(UnityAction call) { listeners.Remove(call); }
        public void Invoke() { foreach (UnityAction a in listeners.ToArray()) a(); }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) { listeners.Add(call); }
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> a in listeners.ToArray()) a(arg0); }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
        public bool raycastTarget = true;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        Sprite overridden;
        /// <summary>The sprite shown: the override when one is set, else sprite.</summary>
        public Sprite overrideSprite { get { return overridden != null ? overridden : sprite; } set { overridden = value; } }
        public float fillAmount = 1f;
        /// <summary>
        /// Does nothing in this stub; Unity sizes the RectTransform to the sprite's pixel size.
        /// </summary>
        public void SetNativeSize() { }
    }

    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class Slider : Selectable
    {
        public float value;
    }

    public class ScrollRect : MonoBehaviour
    {
        public class ScrollRectEvent : UnityEvent<Vector2> { }
        public RectTransform content;
        public ScrollRectEvent onValueChanged = new ScrollRectEvent();
        Vector2 lastPosition;

        /// <summary>As the engine does after the frame's updates: when the content has moved (the host moves it
        /// as a finger would), onValueChanged gets the scroll position, 0..1 from left and from bottom.</summary>
        void LateUpdate()
        {
            if (content == null || content.anchoredPosition == lastPosition) return;
            lastPosition = content.anchoredPosition;
            Vector2 hidden = content.sizeDelta - ((RectTransform)transform).sizeDelta;
            onValueChanged.Invoke(new Vector2(hidden.x > 0 ? -lastPosition.x / hidden.x : 0, hidden.y > 0 ? 1 - lastPosition.y / hidden.y : 1));
        }
    }

    public class RectOffset
    {
        public int top, bottom;
    }

    public abstract class LayoutGroup : MonoBehaviour
    {
        public RectOffset padding = new RectOffset();
    }

    /// <summary>
    /// Holds its settings but places no children in this stub; Unity lays the children out in
    /// cells.
    /// </summary>
    public class GridLayoutGroup : LayoutGroup
    {
        public enum Constraint { Flexible, FixedColumnCount, FixedRowCount }
        public Vector2 cellSize = new Vector2(100, 100);
        public Vector2 spacing;
        public Constraint constraint;
        public int constraintCount = 2;
    }

    /// <summary>
    /// Does nothing in this stub; Unity resizes the rect to its content's preferred size.
    /// </summary>
    public class ContentSizeFitter : MonoBehaviour { }
}
