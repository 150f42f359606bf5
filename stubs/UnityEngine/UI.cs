// Stand-in for the Unity engine's UI (UnityEngine.UI, UnityEngine.Events, UnityEngine.EventSystems):
// the members the game calls. A Button's persistent calls (wired in a prefab) and its listeners
// run when it is clicked; the host clicks by calling onClick.Invoke().
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public class PersistentCall
    {
        public Object target;
        public string methodName;

        internal void Invoke()
        {
            if (target) target.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes)?.Invoke(target, null);
        }
    }

    [Serializable]
    public abstract class UnityEventBase
    {
        [SerializeField] internal List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();

        protected void Run(Action listeners)
        {
            try
            {
                foreach (var call in m_PersistentCalls.ToArray()) call.Invoke();
                listeners?.Invoke();
            }
            catch (Exception e)
            {
                Debug.LogException(e is TargetInvocationException t ? t.InnerException : e);
            }
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => listeners.Add(call);
        public void Invoke() => Run(() => { foreach (var l in listeners.ToArray()) l(); });
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) => listeners.Add(call);
        public void Invoke(T0 arg) => Run(() => { foreach (var l in listeners.ToArray()) l(arg); });
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current { get; set; }
        /// <summary>What the host reports for the pointer: false for taps on the picture.</summary>
        public static bool pointerOverUI;

        void Awake() => current = this;

        /// <summary>Adds no hits: the UI is not rendered.</summary>
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults) { }

        /// <summary>
        /// The pointer id is ignored: the host's single flag answers for every pointer, where Unity
        /// asks about the given pointer.
        /// </summary>
        public bool IsPointerOverGameObject(int pointerId) => pointerOverUI;
    }

    public class PointerEventData
    {
        public Vector2 position { get; set; }
        public PointerEventData(EventSystem eventSystem) { }
    }

    public struct RaycastResult
    {
        public GameObject gameObject { get; set; }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        [SerializeField] Color m_Color = Color.white;
        [SerializeField] Material m_Material;
        public virtual Color color { get => m_Color; set => m_Color = value; }
        public virtual Material material { get => m_Material; set => m_Material = value; }
        protected virtual void OnEnable() { }
        protected virtual void OnDisable() { }
        protected virtual void SetVerticesDirty() { }
        protected virtual void SetLayoutDirty() { }
    }

    public class Text : Graphic
    {
        [SerializeField] protected string m_Text = "";
        public virtual string text
        {
            get => m_Text;
            set
            {
                m_Text = value ?? "";
                SetVerticesDirty();
            }
        }
    }

    public class Image : Graphic
    {
        [SerializeField] Sprite m_Sprite;
        public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }
    }

    public class Selectable : MonoBehaviour
    {
        [SerializeField] bool m_Interactable = true;
        public bool interactable { get => m_Interactable; set => m_Interactable = value; }
    }

    public class Button : Selectable
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class Toggle : Selectable
    {
        [SerializeField] bool m_IsOn;
        public bool isOn { get => m_IsOn; set => m_IsOn = value; }
    }

    public class Dropdown : Selectable
    {
        [Serializable] public class DropdownEvent : UnityEvent<int> { }
        [SerializeField] int m_Value;
        /// <summary>The entries' captions.</summary>
        public List<string> options = new List<string>();
        public DropdownEvent onValueChanged = new DropdownEvent();

        /// <summary>A different value fires onValueChanged with it.</summary>
        public int value
        {
            get => m_Value;
            set
            {
                if (m_Value == value) return;
                // Any int is stored and passed on with no clamping to the options' range, unlike
                // Unity's Dropdown, which clamps the value to the options.
                m_Value = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    public class GridLayoutGroup : MonoBehaviour
    {
        public enum Constraint { Flexible, FixedColumnCount, FixedRowCount }
        [SerializeField] Constraint m_Constraint;
        public Constraint constraint { get => m_Constraint; set => m_Constraint = value; }
    }

    public static class LayoutUtility
    {
        /// <summary>
        /// Gives the rect's height, that is sizeDelta.y, where Unity asks the object's layout
        /// elements for their preferred height.
        /// </summary>
        public static float GetPreferredHeight(RectTransform rect) => rect.rect.height;
    }
}

namespace UnityEngine
{
    public static class RectTransformUtility
    {
        /// <summary>For a canvas that fills the screen: the point relative to the screen's centre.</summary>
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            // rect and cam are ignored, so every rectangle gets the same point, and the answer is
            // always true.
            localPoint = new Vector2(screenPoint.x - Screen.width / 2f, screenPoint.y - Screen.height / 2f);
            return true;
        }
    }
}
