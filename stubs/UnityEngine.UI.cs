// Stand-in for UnityEngine.UI, Unity's UI library: images, texts and buttons as plain components,
// nothing drawn. A button's onClick holds the scene's wiring, which Instantiate carries over.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
        public bool raycastTarget = true;
        // Nothing is drawn here, so a sprite has no size to take.
        public void SetNativeSize() { }
    }

    public class Text : Behaviour
    {
        public string text = "";
        public int fontSize = 14;
    }

    public class Button : Behaviour
    {
        public bool interactable = true;
        public UnityEvent onClick = new UnityEvent();
    }
}
