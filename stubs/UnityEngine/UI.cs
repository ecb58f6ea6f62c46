// Stand-in for the Unity engine: the UI and event-system parts (UnityEngine.EventSystems,
// UnityEngine.UI, Canvas, CanvasGroup, RectTransformUtility). Graphics keep what they are given;
// nothing is drawn and no raycast picks the target: the host sends the pointer events.
namespace UnityEngine
{
    public class Canvas : Behaviour
    {
        public Camera worldCamera;
    }

    public class CanvasGroup : Behaviour
    {
        public bool interactable = true;
        public bool blocksRaycasts = true;
    }

    public static class RectTransformUtility
    {
        // The stand-in's canvases are overlays: a screen point is the canvas-space point itself,
        // taken into the rect's local space.
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = rect.InverseTransformPoint(screenPoint);
            return true;
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        public enum InputButton
        {
            Left = 0,
            Right = 1,
            Middle = 2
        }

        public InputButton button;
        public Vector2 position;
    }

    public interface IPointerDownHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IBeginDragHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler { void OnEndDrag(PointerEventData eventData); }

    public class UIBehaviour : MonoBehaviour
    {
        protected virtual void Start()
        {
        }

        public virtual bool IsActive()
        {
            return isActiveAndEnabled;
        }
    }
}

namespace UnityEngine.UI
{
    public class VertexHelper
    {
        public void Clear()
        {
        }
    }

    public class Graphic : EventSystems.UIBehaviour
    {
        protected bool useLegacyMeshGeneration { get; set; }

        // The nearest Canvas up the hierarchy.
        public Canvas canvas
        {
            get { return GetComponentInParent<Canvas>(); }
        }

        protected virtual void OnPopulateMesh(VertexHelper vh)
        {
        }
    }

    public class MaskableGraphic : Graphic
    {
    }
}
