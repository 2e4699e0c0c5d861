// Stand-in for the Unity engine's UI (not here; no registry serves it): events, the pointer
// handlers and the uGUI components that the game's scripts use. Nothing is drawn; a click is a
// call of Button.OnPointerClick (the start's `tap`).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    // A call set in the inspector: a public method of a script, by name. Instantiate points the
    // target at the copy's script.
    [Serializable]
    internal class PersistentCall
    {
        public MonoBehaviour m_Target;
        public string m_MethodName;
    }

    public abstract class UnityEventBase
    {
        // The inspector's list (the start's table sets it); RemoveAllListeners leaves it, as in Unity.
        [SerializeField]
        internal List<PersistentCall> mPersistentCalls = new List<PersistentCall>();

        public abstract void RemoveAllListeners();

        internal void InvokePersistent()
        {
            foreach (PersistentCall c in mPersistentCalls)
            {
                // Only parameterless public methods are found here, whereas Unity's persistent
                // calls can also carry an argument.
                c.m_Target.GetType().GetMethod(c.m_MethodName, Type.EmptyTypes).Invoke(c.m_Target, null);
            }
        }
    }

    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> mCalls = new List<UnityAction>();

        public void AddListener(UnityAction call) { mCalls.Add(call); }
        public override void RemoveAllListeners() { mCalls.Clear(); }

        public void Invoke()
        {
            InvokePersistent();
            foreach (UnityAction a in mCalls.ToArray())
            {
                a();
            }
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        readonly List<UnityAction<T0>> mCalls = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) { mCalls.Add(call); }
        public override void RemoveAllListeners() { mCalls.Clear(); }

        public void Invoke(T0 arg0)
        {
            // Persistent calls are not run here, unlike the parameterless Invoke and unlike Unity,
            // where both run them.
            foreach (UnityAction<T0> a in mCalls.ToArray())
            {
                a(arg0);
            }
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() { return isActiveAndEnabled; }
    }

    public class EventSystem : UIBehaviour
    {
    }

    public interface IEventSystemHandler
    {
    }

    public interface IPointerDownHandler : IEventSystemHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler : IEventSystemHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }

    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public interface IDragHandler : IEventSystemHandler
    {
        void OnDrag(PointerEventData eventData);
    }

    public abstract class AbstractEventData
    {
    }

    public class BaseEventData : AbstractEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }

        public Vector2 position { get; set; }
        public Vector2 pressPosition { get; set; }
        public Camera pressEventCamera { get; set; }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;
    using UnityEngine.EventSystems;

    public class Graphic : UIBehaviour
    {
        [SerializeField]
        Color mColor = Color.white;
        public bool raycastTarget = true;
        public Material material;

        public virtual Color color { get { return mColor; } set { mColor = value; } }
        public RectTransform rectTransform { get { return (RectTransform)transform; } }
        public virtual void SetNativeSize() { }
        public virtual void SetAllDirty() { }
        protected virtual void OnPopulateMesh(VertexHelper vh) { vh.Clear(); }
    }

    public class MaskableGraphic : Graphic
    {
    }

    public class Image : MaskableGraphic, ICanvasRaycastFilter
    {
        public Sprite sprite;
        public float fillAmount = 1f;

        public virtual bool IsRaycastLocationValid(Vector2 screenPoint, Camera eventCamera) { return true; }
    }

    public class Text : MaskableGraphic
    {
        [SerializeField]
        string mText = "";
        public int fontSize = 14;
        public TextAnchor alignment;

        public virtual string text { get { return mText; } set { mText = value ?? ""; } }

        // Without a font: half the font size a character, 1.2 of it a line.
        public float preferredWidth
        {
            get
            {
                float w = 0f;
                foreach (string line in mText.Split('\n'))
                {
                    w = Math.Max(w, line.Length * fontSize * 0.5f);
                }
                return w;
            }
        }

        public float preferredHeight { get { return mText.Split('\n').Length * fontSize * 1.2f; } }
    }

    public struct ColorBlock
    {
        public Color normalColor { get; set; }
        public Color pressedColor { get; set; }
        public Color disabledColor { get; set; }
    }

    public struct SpriteState
    {
        public Sprite pressedSprite { get; set; }
        public Sprite disabledSprite { get; set; }
    }

    public class Selectable : UIBehaviour
    {
        [SerializeField]
        bool mInteractable = true;
        [SerializeField]
        Graphic mTargetGraphic;
        public ColorBlock colors = new ColorBlock { normalColor = Color.white, pressedColor = Color.gray, disabledColor = Color.gray };
        public SpriteState spriteState;

        public bool interactable { get { return mInteractable; } set { mInteractable = value; } }
        public Graphic targetGraphic { get { return mTargetGraphic; } set { mTargetGraphic = value; } }

        // The Image on the button's own object, as Unity's inspector wires it.
        public Image image
        {
            // Unity's getter only casts targetGraphic, while this one also fills a null
            // targetGraphic from the object's own Image and keeps it.
            get { return (mTargetGraphic ?? (mTargetGraphic = gameObject.GetComponent<Image>())) as Image; }
            set { mTargetGraphic = value; }
        }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        [SerializeField]
        ButtonClickedEvent mOnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick { get { return mOnClick; } set { mOnClick = value; } }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (IsActive() && interactable)
            {
                mOnClick.Invoke();
            }
        }
    }

    public class Slider : Selectable
    {
        public float minValue;
        public float maxValue = 1f;
        [SerializeField]
        float mValue;
        public RectTransform handleRect;

        /// <summary>
        /// Sends no change event and moves no handle, unlike Unity, whose value setter fires
        /// onValueChanged.
        /// </summary>
        public float value { get { return mValue; } set { mValue = Mathf.Clamp(value, minValue, maxValue); } }
    }

    public class InputField : Selectable
    {
        [SerializeField]
        string mText = "";
        public string text { get { return mText; } set { mText = value ?? ""; } }
    }

    // A finger dragged on the view moves the content with it along the axes the view scrolls, and
    // onValueChanged tells the list (the press is the drag's start: the start sends no begin-drag).
    public class ScrollRect : UIBehaviour, IPointerDownHandler, IDragHandler
    {
        public class ScrollRectEvent : UnityEvent<Vector2>
        {
        }

        public RectTransform content;
        public bool horizontal = true;
        public bool vertical = true;
        [SerializeField]
        ScrollRectEvent mOnValueChanged = new ScrollRectEvent();
        Vector2 mFinger;

        public ScrollRectEvent onValueChanged { get { return mOnValueChanged; } set { mOnValueChanged = value; } }

        public void OnPointerDown(PointerEventData eventData) { mFinger = eventData.position; }

        public void OnDrag(PointerEventData eventData)
        {
            Vector2 d = eventData.position - mFinger;
            mFinger = eventData.position;
            d = new Vector2(horizontal ? d.x : 0f, vertical ? d.y : 0f);
            if (d != Vector2.zero)
            {
                // Content moves freely, with no clamping to the view and no elasticity or inertia
                // as in Unity's movement types.
                content.anchoredPosition += d;
                // Passes the content's anchored position, where Unity passes the normalized scroll
                // position from 0 to 1 per axis.
                onValueChanged.Invoke(content.anchoredPosition);
            }
        }
    }

    public class LayoutGroup : UIBehaviour
    {
    }

    public class VertexHelper
    {
        readonly List<Vector3> mVerts = new List<Vector3>();
        readonly List<int> mIndices = new List<int>();

        public void Clear() { mVerts.Clear(); mIndices.Clear(); }
        public void AddVert(Vector3 position, Color32 color, Vector2 uv0) { mVerts.Add(position); }

        public void AddTriangle(int idx0, int idx1, int idx2)
        {
            mIndices.Add(idx0);
            mIndices.Add(idx1);
            mIndices.Add(idx2);
        }
    }

    public static class DefaultControls
    {
        public struct Resources
        {
            public Sprite standard;
            public Sprite background;
        }

        public static GameObject CreateText(Resources resources)
        {
            // The resources are ignored and the Text gets no default text, colour or size, unlike
            // Unity's, which starts with placeholder text.
            GameObject go = new GameObject("Text");
            go.AddComponent<Text>();
            return go;
        }

        public static GameObject CreateImage(Resources resources)
        {
            GameObject go = new GameObject("Image");
            go.AddComponent<Image>();
            return go;
        }
    }
}

namespace UnityEngine
{
    public enum TextAnchor
    {
        UpperLeft,
        UpperCenter,
        UpperRight,
        MiddleLeft,
        MiddleCenter,
        MiddleRight,
        LowerLeft,
        LowerCenter,
        LowerRight
    }

    public static class RectTransformUtility
    {
        // The point relative to the rectangle's pivot, in canvas units (screen pixels here).
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            // The camera, rotation and scale are ignored and the result is always true, whereas
            // Unity projects the point through the camera and can return false.
            Vector3 p = rect.position;
            localPoint = new Vector2(screenPoint.x - Screen.width / 2f - p.x, screenPoint.y - Screen.height / 2f - p.y);
            return true;
        }

        // With no camera (an overlay canvas) a UI world position is a screen point about the centre.
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
        {
            if (cam != null)
            {
                return cam.WorldToScreenPoint(worldPoint);
            }
            return new Vector2(worldPoint.x + Screen.width / 2f, worldPoint.y + Screen.height / 2f);
        }

        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam)
        {
            Vector2 local;
            ScreenPointToLocalPointInRectangle(rect, screenPoint, cam, out local);
            return rect.rect.Contains(local);
        }
    }
}
