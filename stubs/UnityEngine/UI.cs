// Stand-in for Unity's UI (UnityEngine.UI) and event system (UnityEngine.EventSystems): the components
// keep their values; a click (UnityEngine.StandIn.Player) selects the object and reaches the pointer
// handlers, which fire Button.onClick and flip a Toggle (with its ToggleGroup) as Unity's do.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class VertexHelper
    {
        /// <summary>
        /// Clear does nothing in this stub, since it holds no vertices, while Unity's VertexHelper
        /// empties its vertex and index lists.
        /// </summary>
        public void Clear()
        {
        }
    }

    public abstract class Graphic : MonoBehaviour
    {
        [SerializeField]
        Color m_Color = Color.white;

        public Color color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }

        protected bool useLegacyMeshGeneration { get; set; }

        protected virtual void OnPopulateMesh(VertexHelper vh)
        {
            vh.Clear();
        }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public class Image : MaskableGraphic
    {
        [SerializeField]
        Sprite m_Sprite;
        [SerializeField]
        float m_FillAmount = 1;

        public Sprite sprite
        {
            get { return m_Sprite; }
            set { m_Sprite = value; }
        }

        public float fillAmount
        {
            get { return m_FillAmount; }
            set { m_FillAmount = Mathf.Clamp01(value); }
        }
    }

    public class Text : MaskableGraphic
    {
        [SerializeField]
        string m_Text = string.Empty;
        [SerializeField]
        Font m_Font;
        [SerializeField]
        int m_FontSize = 14;
        [SerializeField]
        FontStyle m_FontStyle;
        [SerializeField]
        float m_LineSpacing = 1;

        public string text
        {
            get { return m_Text; }
            set { m_Text = value ?? string.Empty; }
        }

        public Font font
        {
            get { return m_Font; }
            set { m_Font = value; }
        }

        public int fontSize
        {
            get { return m_FontSize; }
            set { m_FontSize = value; }
        }

        public FontStyle fontStyle
        {
            get { return m_FontStyle; }
            set { m_FontStyle = value; }
        }

        public float lineSpacing
        {
            get { return m_LineSpacing; }
            set { m_LineSpacing = value; }
        }
    }

    // As in Unity, a control takes the press and release itself, so they do not reach a handler above it.
    public class Selectable : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        [SerializeField]
        bool m_Interactable = true;

        void IPointerDownHandler.OnPointerDown(PointerEventData eventData)
        {
        }

        void IPointerUpHandler.OnPointerUp(PointerEventData eventData)
        {
        }

        public bool interactable
        {
            get { return m_Interactable; }
            set { m_Interactable = value; }
        }

        internal bool Usable
        {
            get { return m_Interactable && enabled && gameObject.activeInHierarchy; }
        }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [System.Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        [SerializeField]
        ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick
        {
            get { return m_OnClick; }
        }

        void IPointerClickHandler.OnPointerClick(PointerEventData eventData)
        {
            if (Usable)
            {
                m_OnClick.Invoke();
            }
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        [System.Serializable]
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        [SerializeField]
        ToggleGroup m_Group;
        [SerializeField]
        bool m_IsOn;
        public ToggleEvent onValueChanged = new ToggleEvent();

        public ToggleGroup group
        {
            get { return m_Group; }
            set { m_Group = value; }
        }

        public bool isOn
        {
            get { return m_IsOn; }
            set
            {
                if (m_IsOn == value)
                {
                    return;
                }
                m_IsOn = value;
                if (m_Group != null && gameObject.activeInHierarchy)
                {
                    if (m_IsOn || (!m_Group.AnyTogglesOn() && !m_Group.allowSwitchOff))
                    {
                        m_IsOn = true;
                        m_Group.NotifyToggleOn(this);
                    }
                }
                onValueChanged.Invoke(m_IsOn);
            }
        }

        void IPointerClickHandler.OnPointerClick(PointerEventData eventData)
        {
            if (Usable)
            {
                isOn = !isOn;
            }
        }
    }

    public class ToggleGroup : MonoBehaviour
    {
        [SerializeField]
        bool m_AllowSwitchOff;

        public bool allowSwitchOff
        {
            get { return m_AllowSwitchOff; }
            set { m_AllowSwitchOff = value; }
        }

        /// <summary>
        /// Members are found by scanning every Toggle on an active object whose group is this one,
        /// so a disabled Toggle component still counts, while Unity's group keeps a list that
        /// toggles join when enabled and leave when disabled.
        /// </summary>
        Toggle[] Members()
        {
            System.Collections.Generic.List<Toggle> members = new System.Collections.Generic.List<Toggle>();
            foreach (GameObject go in StandIn.World.AllObjects(true))
            {
                foreach (Component c in go.components)
                {
                    Toggle toggle = c as Toggle;
                    if (toggle != null && toggle.group == this)
                    {
                        members.Add(toggle);
                    }
                }
            }
            return members.ToArray();
        }

        internal bool AnyTogglesOn()
        {
            foreach (Toggle toggle in Members())
            {
                if (toggle.isOn)
                {
                    return true;
                }
            }
            return false;
        }

        internal void NotifyToggleOn(Toggle on)
        {
            foreach (Toggle toggle in Members())
            {
                if (toggle != on)
                {
                    toggle.isOn = false;
                }
            }
        }
    }

    public class Slider : Selectable
    {
        [SerializeField]
        float m_Value;

        /// <summary>
        /// The value is stored as given, with no clamping to a range and no change event, unlike
        /// Unity's Slider, which clamps it between its minimum and maximum and raises
        /// onValueChanged.
        /// </summary>
        public float value
        {
            get { return m_Value; }
            set { m_Value = value; }
        }
    }

    public class ScrollRect : MonoBehaviour
    {
        [System.Serializable]
        public class ScrollRectEvent : UnityEvent<Vector2>
        {
        }

        [SerializeField]
        ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();

        public ScrollRectEvent onValueChanged
        {
            get { return m_OnValueChanged; }
        }
    }

    public class InputField : Selectable
    {
        [SerializeField]
        string m_Text = string.Empty;

        /// <summary>
        /// The text is stored as given, with no onValueChanged event, unlike Unity's InputField,
        /// which raises one when its text changes.
        /// </summary>
        public string text
        {
            get { return m_Text; }
            set { m_Text = value; }
        }
    }

    /// <summary>
    /// The settings are only stored: this stub never positions the children, while Unity's
    /// GridLayoutGroup arranges them into cells.
    /// </summary>
    public class GridLayoutGroup : MonoBehaviour
    {
        [SerializeField]
        Vector2 m_CellSize = new Vector2(100, 100);
        [SerializeField]
        Vector2 m_Spacing;
        [SerializeField]
        int m_ConstraintCount = 2;

        public Vector2 cellSize
        {
            get { return m_CellSize; }
            set { m_CellSize = value; }
        }

        public Vector2 spacing
        {
            get { return m_Spacing; }
            set { m_Spacing = value; }
        }

        public int constraintCount
        {
            get { return m_ConstraintCount; }
            set { m_ConstraintCount = value; }
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
    }

    public interface IEventSystemHandler
    {
    }

    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public interface IPointerDownHandler : IEventSystemHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler : IEventSystemHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }

    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current { get; internal set; }

        public GameObject currentSelectedGameObject { get; internal set; }

        void OnEnable()
        {
            current = this;
        }
    }
}
