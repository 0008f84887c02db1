// Stand-in for Unity's UI module (UnityEngine.UI, UnityEngine.Events, UnityEngine.EventSystems, Canvas); no layout, no rendering (Unity is not available here).
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public class UnityEvent
    {
        [NonSerialized] readonly List<UnityAction> calls = new List<UnityAction>();
        public void AddListener(UnityAction call) => calls.Add(call);
        public void RemoveAllListeners() => calls.Clear();
        public void Invoke()
        {
            foreach (UnityAction call in calls.ToArray()) call();
        }
    }

    [Serializable]
    public class UnityEvent<T0>
    {
        [NonSerialized] readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) => calls.Add(call);
        public void RemoveAllListeners() => calls.Clear();
        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in calls.ToArray()) call(arg0);
        }
    }
}

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }

    public class PointerEventData
    {
    }

    [RequireComponent(typeof(RectTransform))]
    public class UIBehaviour : MonoBehaviour
    {
    }
}

namespace UnityEngine
{
    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }

    [RequireComponent(typeof(RectTransform))]
    public class Canvas : Behaviour
    {
        [field: SerializeField] public RenderMode renderMode { get; set; }
        /// <summary>
        /// Empty in this stub, whereas Unity's Canvas.ForceUpdateCanvases runs layout and graphic
        /// rebuilds for every canvas.
        /// </summary>
        public static void ForceUpdateCanvases() { }
    }
}

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        static Material defaultMaterial;
        [SerializeField] Material m_Material;
        [field: SerializeField] public Color color { get; set; } = Color.white;
        public virtual Material material
        {
            get => m_Material ?? (defaultMaterial ??= new Material(Shader.Find("UI/Default")) { name = "Default UI Material" });
            set => m_Material = value;
        }
        public RectTransform rectTransform => (RectTransform)transform;
        public virtual void SetNativeSize() { }
    }

    public class Text : Graphic
    {
        [SerializeField] string m_Text = "";
        public virtual string text { get => m_Text; set => m_Text = value ?? ""; }
    }

    public class Image : Graphic
    {
        [SerializeField] float m_FillAmount = 1f;
        [field: SerializeField] public Sprite sprite { get; set; }
        public float fillAmount { get => m_FillAmount; set => m_FillAmount = Mathf.Clamp01(value); }
        public override void SetNativeSize()
        {
            // Sets sizeDelta to the raw sprite rect, unlike Unity, which divides it by pixels per
            // unit and pins anchorMax to anchorMin first.
            if (sprite != null) rectTransform.sizeDelta = sprite.rect.size;
        }
    }

    public class RawImage : Graphic
    {
        [field: SerializeField] public Texture texture { get; set; }
    }

    public class Selectable : UIBehaviour
    {
        [SerializeField] bool m_Interactable = true;
        public bool interactable { get => m_Interactable; set => m_Interactable = value; }
    }

    public class Button : Selectable
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        [SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
        public ButtonClickedEvent onClick { get => m_OnClick; set => m_OnClick = value; }
    }

    public class Toggle : Selectable
    {
        [SerializeField] bool m_IsOn;
        /// <summary>
        /// Only stores the flag, whereas Unity's Toggle also fires onValueChanged and notifies its
        /// toggle group.
        /// </summary>
        public bool isOn { get => m_IsOn; set => m_IsOn = value; }
    }

    public class Slider : Selectable
    {
        [SerializeField] float m_Value;
        /// <summary>
        /// Clamps to 0..1 and fires nothing, whereas Unity's Slider clamps to minValue..maxValue
        /// and invokes onValueChanged.
        /// </summary>
        public float value { get => m_Value; set => m_Value = Mathf.Clamp01(value); }
    }

    public class InputField : Selectable
    {
        [SerializeField] string m_Text = "";
        public string text { get => m_Text; set => m_Text = value ?? ""; }
    }

    public class ScrollRect : UIBehaviour
    {
        [Serializable]
        public class ScrollRectEvent : UnityEvent<Vector2> { }

        [SerializeField] Vector2 m_NormalizedPosition = new Vector2(0, 1);
        [field: SerializeField] public RectTransform content { get; set; }
        public Vector2 velocity { get; set; }
        public ScrollRectEvent onValueChanged = new ScrollRectEvent();
        public Vector2 normalizedPosition
        {
            get => m_NormalizedPosition;
            set
            {
                if (m_NormalizedPosition == value) return;
                m_NormalizedPosition = value;
                // Fires the event at once and moves no content, whereas Unity's ScrollRect
                // repositions the content and reports the change from LateUpdate.
                onValueChanged.Invoke(value);
            }
        }
        public float horizontalNormalizedPosition { get => m_NormalizedPosition.x; set => normalizedPosition = new Vector2(value, m_NormalizedPosition.y); }
        public float verticalNormalizedPosition { get => m_NormalizedPosition.y; set => normalizedPosition = new Vector2(m_NormalizedPosition.x, value); }
    }

    public class Outline : UIBehaviour
    {
    }
}
