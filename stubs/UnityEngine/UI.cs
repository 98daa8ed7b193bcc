// Stand-in for the game engine's UI: plain state holders. A click is Button.onClick.Invoke();
// setting Toggle.isOn to a new value raises onValueChanged.
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace UnityEngine.EventSystems
{
    [RequireComponent(typeof(RectTransform))]
    public class UIBehaviour : MonoBehaviour { }

    public class PointerEventData
    {
        public Vector2 position { get; set; }
    }

    public interface IPointerDownHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }

    public interface IPointerClickHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }
}

namespace UnityEngine.UI
{
    public class Graphic : UIBehaviour
    {
        public Color color { get; set; } = Color.white;
    }

    public class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        /// <summary>
        /// Stored as given here, whereas Unity clamps fillAmount to the range 0 to 1.
        /// </summary>
        public float fillAmount { get; set; } = 1;
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture { get; set; }
        public Rect uvRect { get; set; } = new Rect(0, 0, 1, 1);
    }

    public class Text : MaskableGraphic
    {
        public string text { get; set; } = "";
    }

    public class Selectable : UIBehaviour
    {
        /// <summary>
        /// Only stored here: a click is a direct onClick.Invoke that never reads it, whereas
        /// Unity's Button skips clicks while it is not interactable.
        /// </summary>
        public bool interactable { get; set; } = true;
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick { get; } = new ButtonClickedEvent();
    }

    public class Toggle : Selectable
    {
        public class ToggleEvent : UnityEvent<bool> { }

        bool value = true;

        public ToggleEvent onValueChanged { get; } = new ToggleEvent();

        public bool isOn
        {
            get => value;
            set
            {
                if (this.value == value)
                    return;
                this.value = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    public class Scrollbar : Selectable
    {
        public float value { get; set; }
    }

    public class ScrollRect : UIBehaviour
    {
        public RectTransform content;
        public bool horizontal = true, vertical = true;
        public float horizontalNormalizedPosition { get; set; }
        public float verticalNormalizedPosition { get; set; }
    }

    public class Dropdown : Selectable
    {
        public class OptionData
        {
            public string text { get; set; }

            public OptionData(string text) { this.text = text; }
        }

        public List<OptionData> options { get; } = new List<OptionData>();

        public void ClearOptions() => options.Clear();

        public void AddOptions(List<OptionData> list) => options.AddRange(list);
    }

    public class GraphicRaycaster : Behaviour { }
}
