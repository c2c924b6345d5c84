// A stand-in for the Unity engine: the UI components, keeping the texts,
// colours, sprites and values set on them and answering them back. Nothing is
// ever drawn.

namespace UnityEngine.UI
{
    /// <summary>A UI element that is drawn: it keeps its colour, white at first.</summary>
    public abstract class Graphic : MonoBehaviour
    {
        public Color color { get; set; } = new Color(1f, 1f, 1f, 1f);
    }

    /// <summary>A Graphic that a mask can hide.</summary>
    public abstract class MaskableGraphic : Graphic
    {
    }

    /// <summary>A label: it keeps its text, empty at first.</summary>
    public class Text : MaskableGraphic
    {
        private string shown = string.Empty;

        public string text
        {
            get
            {
                return shown;
            }
            set
            {
                shown = value ?? string.Empty;
            }
        }
    }

    /// <summary>A picture: it keeps its sprite.</summary>
    public class Image : MaskableGraphic
    {
        public Sprite sprite { get; set; }
    }

    /// <summary>A UI element the user can act on.</summary>
    public class Selectable : MonoBehaviour
    {
    }

    /// <summary>A button; the game listens to it through its own event listener.</summary>
    public class Button : Selectable
    {
    }

    /// <summary>
    /// A slider from minValue to maxValue (0 and 1 at first). Its value is
    /// always kept inside that range: a value set outside it is clamped, and
    /// moving minValue or maxValue clamps the value again.
    /// </summary>
    public class Slider : Selectable
    {
        private float min;
        private float max = 1f;
        private float current;

        public float minValue
        {
            get
            {
                return min;
            }
            set
            {
                min = value;
                current = Clamp(current);
            }
        }

        public float maxValue
        {
            get
            {
                return max;
            }
            set
            {
                max = value;
                current = Clamp(current);
            }
        }

        public float value
        {
            get
            {
                return current;
            }
            set
            {
                current = Clamp(value);
            }
        }

        // Below minValue gives minValue, else above maxValue gives maxValue.
        private float Clamp(float input)
        {
            if (input < min)
            {
                return min;
            }
            if (input > max)
            {
                return max;
            }
            return input;
        }
    }
}
