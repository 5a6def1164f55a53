// Stand-in for the engine's UI (UnityEngine.UI, UnityEngine.EventSystems): graphics keep their
// colour, sprite and text; a slider keeps its value within its range; pointer clicks go to
// IPointerClickHandler. Nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct UIVertex
    {
        public Vector3 position;
        public Color32 color;
    }
}

namespace UnityEngine.UI
{
    /// <summary>The vertices of a graphic's mesh, as a triangle stream.</summary>
    public class VertexHelper
    {
        readonly List<UIVertex> stream = new List<UIVertex>();
        public void Clear() => stream.Clear();
        public void GetUIVertexStream(List<UIVertex> into) { into.Clear(); into.AddRange(stream); }
        public void AddUIVertexTriangleStream(List<UIVertex> verts) => stream.AddRange(verts);
    }

    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;

        public virtual bool IsRaycastLocationValid(Vector2 screenPoint, Camera eventCamera) => true;

        /// <summary>A quad of two triangles over the object's rect, in the graphic's colour.</summary>
        protected virtual void OnPopulateMesh(VertexHelper vh)
        {
            vh.Clear();
            Vector2 s = (transform as RectTransform)?.sizeDelta ?? Vector2.zero;
            var corners = new[] { new Vector3(-s.x / 2, -s.y / 2), new Vector3(-s.x / 2, s.y / 2), new Vector3(s.x / 2, s.y / 2), new Vector3(s.x / 2, -s.y / 2) };
            var tris = new List<UIVertex>();
            foreach (int i in new[] { 0, 1, 2, 2, 3, 0 }) tris.Add(new UIVertex { position = corners[i], color = color });
            vh.AddUIVertexTriangleStream(tris);
        }
    }

    public class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        public Sprite sprite;
        /// <summary>
        /// A plain field here with no limits, whereas Unity's Image.fillAmount clamps what is set
        /// to the range 0 to 1.
        /// </summary>
        public float fillAmount = 1f;
    }

    public class Text : MaskableGraphic
    {
        public string text = "";
    }

    public class Selectable : MonoBehaviour
    {
        public Image image;
    }

    public class Button : Selectable { }

    public class Slider : Selectable
    {
        public float minValue = 0f, maxValue = 1f;
        float current;
        /// <summary>
        /// This setter only clamps to the range; Unity's Slider also rounds when wholeNumbers is
        /// set and invokes onValueChanged when the value changes.
        /// </summary>
        public float value { get => current; set => current = value < minValue ? minValue : value > maxValue ? maxValue : value; }
    }
}

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }

    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public class EventSystem : MonoBehaviour { }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
    }
}

namespace UnityEngine.U2D { internal static class Imported { } }

namespace TMPro { internal static class Imported { } }
