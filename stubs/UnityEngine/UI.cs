// Stand-in for the Unity engine (not the real engine): UI and animation-constraint components, as
// plain components that keep their values.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Sprite : Object { }
}

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour { public Color color = Color.white; }
    public class Text : Graphic { public string text = string.Empty; }
    public class Image : Graphic { public Sprite sprite; public float fillAmount = 1; }
    public class Selectable : MonoBehaviour { public bool interactable = true; }
    public class Button : Selectable { }
    public class Toggle : Selectable { public bool isOn; }
    /// <summary>
    /// Plain fields: unlike Unity, setting value here is not clamped to a 0 to 1 range and raises
    /// no onValueChanged event.
    /// </summary>
    public class Slider : Selectable { public float value; }
    public class ScrollRect : MonoBehaviour { public float horizontalNormalizedPosition; }
}

namespace UnityEngine.Animations
{
    public struct ConstraintSource
    {
        public Transform sourceTransform { get; set; }
        public float weight { get; set; }
    }

    public class AimConstraint : Behaviour
    {
        readonly List<ConstraintSource> sources = new List<ConstraintSource>();
        public void SetSource(int index, ConstraintSource source)
        {
            while (sources.Count <= index) sources.Add(default);
            sources[index] = source;
        }
        public ConstraintSource GetSource(int index) => sources[index];
    }

    public class LookAtConstraint : AimConstraint { public float roll; }
}
