// Part of the plain stand-in for the Unity engine: the UI widgets (no drawing; their events fire).
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Graphic : UIBehaviour
    {
        // UI graphics share one default material until one is assigned (no per-graphic copy).
        static readonly Material defaultMaterial = new Material((Shader)null);

        public Color color = Color.white;

        [SerializeField]
        Material m_Material;

        public Material material
        {
            get => m_Material != null ? m_Material : defaultMaterial;
            set => m_Material = value;
        }
    }

    public class MaskableGraphic : Graphic
    {
    }

    public class Text : MaskableGraphic
    {
        public string text = "";
        public FontStyle fontStyle;
    }

    public class Image : MaskableGraphic
    {
        public Sprite sprite;
    }

    public struct ColorBlock
    {
        public Color normalColor;
        public Color pressedColor;
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable = true;
        public ColorBlock colors = new ColorBlock { normalColor = Color.white, pressedColor = new Color(0.78f, 0.78f, 0.78f, 1f) };

        [SerializeField]
        Image m_Image;

        // The target graphic; by default the Image on the same object, as the editor sets it.
        public Image image
        {
            get => m_Image != null ? m_Image : GetComponent<Image>();
            set => m_Image = value;
        }
    }

    public class Button : Selectable
    {
        [System.Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class Slider : Selectable
    {
        [System.Serializable]
        public class SliderEvent : UnityEvent<float>
        {
        }

        public float minValue = 0f;
        public float maxValue = 1f;
        public SliderEvent onValueChanged = new SliderEvent();

        [SerializeField]
        float m_Value;

        // Clamped to the range; listeners hear only real changes.
        public float value
        {
            get => m_Value;
            set
            {
                float v = Mathf.Clamp(value, minValue, maxValue);
                if (v != m_Value)
                {
                    m_Value = v;
                    onValueChanged.Invoke(v);
                }
            }
        }
    }

    public class InputField : Selectable
    {
        public string text = "";
    }

    public class GridLayoutGroup : UIBehaviour
    {
    }
}
